/*
 * Fades a full-screen Image. It starts black on enable and clears. FadeToBlack waits 2 seconds,
 * darkens, then reloads the active scene. FadeToWhite sets white and eases toward white.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpenChickenMask : MonoBehaviour
{

    [SerializeField] Image sr;
    void OnEnable()
    {
        sr.color = Color.black;
        StartCoroutine(ToClear());
    }

    IEnumerator ToClear()
    {
        // Lerp at 5·deltaTime closes only a fraction of the gap per frame and never arrives, so
        // the loop is time-boxed to 1 second and the colour is set exactly afterwards.
        float timer = 0;
        while (timer < 1)
        {
            sr.color = Color.Lerp(
            sr.color, Color.clear, 5 * Time.deltaTime);
            timer += Time.deltaTime;
            yield return null;
        }
        sr.color = Color.clear;
    }

    IEnumerator ToBlack()
    {
        yield return new WaitForSeconds(2);
        float timer = 0;
        while (timer < 1)
        {
            sr.color = Color.Lerp(
            sr.color, Color.black, 10 * Time.deltaTime);
            timer += Time.deltaTime;
            yield return null;
        }
        sr.color = Color.black;
        // Reloading the active scene resets all its objects, giving a restart after the fade.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void FadeToBlack()
    {
        StartCoroutine(ToBlack());
    }

    public void FadeToWhite()
    {
        sr.color = Color.white;
        StartCoroutine(ToWhite());
    }

    IEnumerator ToWhite()
    {
        float timer = 0;
        while (timer < 1)
        {
            sr.color = Color.Lerp(
            sr.color, Color.white, 5 * Time.deltaTime);
            // The timer grows at a fifth of real time, so this fade runs about 5 seconds.
            timer += Time.deltaTime * 0.2f;
            yield return null;
        }
        sr.color = Color.white;
    }

}
