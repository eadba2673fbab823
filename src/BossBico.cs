/*
 * Stops and disables the collider of any "Player"-tagged body that hits this object and plays a
 * hit sound, the same catch effect RunningFinal applies in the boss chase.
 */
using UnityEngine;

public class BossBico : MonoBehaviour
{

    public AudioClip faceHitSound;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision collision)
    {


        if (collision.collider.CompareTag("Player"))
        {
            collision.collider.GetComponent<Rigidbody>().velocity = Vector3.zero;
            collision.collider.GetComponent<Collider>().enabled = false;
            this.GetComponent<AudioSource>().PlayOneShot(faceHitSound);
        }
    }
}
