/*
 * Plays a music clip once through the AudioSource on the object named Camera and runs the confetti
 * particle systems for 20 seconds. A Player collision or a direct Activate call starts it, and
 * stopActivations blocks any new start until 5 seconds after the confetti stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivateParty : MonoBehaviour
{
    public AudioClip music;
    public ParticleSystem[] confeti;
    public bool stopActivations=false;

    public void Activate()
    {
        if (stopActivations)
        {
            return;
        }

        // The flag is set before the coroutine starts, so another collision during the same party
        // is ignored.
        stopActivations = true;

        GameObject.Find("Camera").GetComponent<AudioSource>().PlayOneShot(music);
        StartCoroutine(Conf());
    }

    IEnumerator Conf()
    {
        foreach (var x in confeti)
        {
            x.emissionRate = 15;
        }

        yield return new WaitForSeconds(20);
        foreach (var p in confeti)
        {
            p.emissionRate = 0;
        }

        yield return new WaitForSeconds(5);
        stopActivations = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!stopActivations)
        {
            if (collision.transform.CompareTag("Player"))
            {
                Activate();
            }
        }
    }
}
