/*
 * When the Player enters, switches the parent's AudioSource to this clip and plays it. It then
 * crossfades post-processing: the volume weight falls from 1 to 0 over about half a second, the
 * profile is swapped, and the weight climbs back toward 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
public class MenuAudioTrigger : MonoBehaviour
{
    public AudioClip myClip;
    public PostProcessProfile ppP;
    public PostProcessVolume ppV;
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            transform.parent.GetComponent<AudioSource>().clip = myClip;
            transform.parent.GetComponent<AudioSource>().Play();
            StartCoroutine(Transition());
        }
    }

    IEnumerator Transition()
    {
        float timer = 1;
        while (timer > 0)
        {
            ppV.weight = timer;
            timer -= Time.deltaTime*2;
            yield return null;
        }
        ppV.profile=ppP;
        timer = 0;
        while (timer<1)
        {
            ppV.weight = timer;
            timer += Time.deltaTime*2;
            yield return null;
        }
    }
}
