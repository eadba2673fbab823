/*
 * Eases a camera rig toward the player: per physics step on foot, per rendered frame in a car, so
 * the motion stays in step with how the player moves.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    Transform player;
    public bool inMenu;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Fixes the child's pitch at -36 degrees and zeroes the rig's own rotation, so only
        // position follows the player.
        transform.GetChild(0).eulerAngles = new Vector3(-36, 0, 0);
        transform.eulerAngles = Vector3.zero;
    }

    void FixedUpdate()
    {
        if (player.GetComponent<PlayerController>().insideCar == false && player != null)
        {
            // Moves 4.75·fixedDeltaTime of the remaining gap per step, e.g. about 9.5% at a 0.02 s
            // step.
            transform.position += (player.position - transform.position) * 4.75f * Time.fixedDeltaTime;
        }
    }

    void LateUpdate()
    {
        if (player.GetComponent<PlayerController>().insideCar)
        {
            transform.position = Vector3.Lerp(transform.position, player.position, 4.75f * Time.deltaTime);
        }
    }
}
