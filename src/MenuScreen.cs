/*
 * Loads the "Menu" scene in the background on start, holds it back while a loading bar fills over
 * six seconds, then lets it activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuScreen : MonoBehaviour
{
    // Start is called before the first frame update
    [SerializeField] Transform loadingScreen;
    public void Start()
    {
        StartCoroutine(LoadScene());
    }
    private IEnumerator LoadScene()
    {
        AsyncOperation ao=SceneManager.LoadSceneAsync("Menu");
        // Holds the scene back even if it loads early, so the bar always runs its full six
        // seconds.
        ao.allowSceneActivation = false;
        float timer = 0;

        while(timer < 6)
        {
            // The second child's Image fills by elapsed time over six, so at three seconds it is
            // half full.
            loadingScreen.GetChild(1).GetComponent<Image>().fillAmount = timer / 6;
            timer += Time.deltaTime;

            yield return null;
        }

        ao.allowSceneActivation = true;
    }
}
