/*
 * Sends the player through a portal into another scene. On Player entry it disables the PauseMenu
 * on the loading screen's parent. It then freezes the player at the portal, plays a sound, and
 * spins and shrinks the player for 4 seconds. Next it shows the loading screen and fills its
 * progress image over another 4 seconds while the named scene loads in the background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelPortal : MonoBehaviour
{
    [SerializeField]
    string mapName;
    public AudioClip audio;
    [SerializeField]
    Transform loadingScreen;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            loadingScreen.parent.GetComponent<PauseMenu>().enabled = false;
            StartCoroutine(LoadScene(other.transform));
        }
    }

    IEnumerator LoadScene(Transform other)
    {
        
        GetComponent<AudioSource>().PlayOneShot(audio);
        other.position=transform.position;
        other.GetComponent<PlayerController>().enabled = false;
        other.GetComponent<PlayerController>().SkinAnimator.SetBool("Walk", false);
        other.GetComponent<Rigidbody>().velocity = Vector3.zero;
        float timer = 0;
        while (timer<4)
        {
            other.Rotate(other.up * 1000 * Time.deltaTime);
            // The scale moves toward zero at 0.3 units per second along its diagonal, so a scale
            // of 1 is down to about 0.3 when the 4 second spin ends.
            other.localScale = Vector3.MoveTowards(other.localScale, Vector3.zero, .3f * Time.deltaTime);
            timer += Time.deltaTime;
            yield return null;
        }
        loadingScreen.gameObject.SetActive(true);
        AsyncOperation ao= SceneManager.LoadSceneAsync(mapName);
        // Holding activation keeps this scene running, so the fill can finish however fast loading
        // is.
        ao.allowSceneActivation = false;
        timer = 0;
        while (timer<4)
        {
            // The third child of the loading screen is the progress image; at timer 2 it is half
            // full.
            loadingScreen.GetChild(2).GetComponent<Image>().fillAmount = timer / 4f;
            timer += Time.deltaTime;
            yield return null;
        }
        // The new scene takes over only after the full 4 second fill.
        ao.allowSceneActivation = true;
       
    }
}
