/*
 * Restarts the "CamShake" animation on this object's Animator each time CameraShake is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BossFightCamera : MonoBehaviour {

    Animator animator;
    void Start() {
        animator = GetComponent<Animator>();
    }

    public void CameraShake() {
        // Normalized time 0 restarts the shake from its beginning, even while it is already
        // playing.
        animator.Play("CamShake", -1, 0);
    }

}
