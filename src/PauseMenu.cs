/*
 * Handles pausing, audio volume, screen mode and leaving the scene. Pausing works by showing the
 * pause screen and setting Time.timeScale to 0, and the volume sliders are refreshed from the two
 * mixers each time. Start prepares fullscreen and windowed resolutions that ToggleScreen switches
 * between, and the choice persists in PlayerPrefs. Scene changes first restore timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class PauseMenu : MonoBehaviour
{
    Vector2Int fullscreen;
    Vector2Int windowed;
    [SerializeField] Transform pauseScreen;
    [SerializeField] AudioSource pauseAsource;
    [SerializeField] AudioClip clip;
    [SerializeField] Transform loadingScreen;
    [SerializeField] Slider musicSlider, effectsSlider;
    public AudioMixer mixerMusic, mixerEffects;

    /// <summary>
    /// Windowed size as a fraction of the desktop resolution, e.g. 1920×1080 gives 1344×756 after
    /// truncation.
    /// </summary>
    float offset = 0.7f;
    bool toggleScreen = true;
    void Start()
    {
        int width = Screen.currentResolution.width;
        int height = Screen.currentResolution.height;

        fullscreen.x = width;
        fullscreen.y = height;

        windowed.x = (int)(width * offset);
        windowed.y = (int)(height * offset);

        // A stored "toggle" of 0, also returned when the key is missing, means fullscreen; Start
        // only records the flag and does not apply it.
        if (PlayerPrefs.GetInt("toggle") == 0)
        {
            toggleScreen = true;
        }
        else
        {
            toggleScreen = false;
        }
    }

    void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            pauseAsource.PlayOneShot(clip);
            // Reads the exposed mixer parameters into the sliders before showing the screen, so
            // they match values set by MusicMixer and EffectsMixer.
            float val = 0;
            mixerMusic.GetFloat("musicVol", out val);
            Debug.Log(val);
            musicSlider.value = val;
            mixerEffects.GetFloat("effectsVol", out val);
            effectsSlider.value = val;
            pauseScreen.gameObject.SetActive(!pauseScreen.gameObject.activeSelf);
            // The bool converts to 1 when the screen has just closed and to 0 when it has just
            // opened.
            Time.timeScale = System.Convert.ToInt32(!pauseScreen.gameObject.activeSelf);
        }
    }

    public void PauseGame()
    {
        pauseAsource.PlayOneShot(clip);
        float val = 0;
        mixerMusic.GetFloat("musicVol", out val);
        Debug.Log(val);
        musicSlider.value = val;
        mixerEffects.GetFloat("effectsVol", out val);
        effectsSlider.value = val;
        pauseScreen.gameObject.SetActive(true);
        Time.timeScale = 0;
    }

    public void UnPauseGame()
    {
        pauseAsource.PlayOneShot(clip);
        pauseScreen.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    public void ReloadScene()
    {
        // timeScale persists across scene loads, so it is reset before leaving; GoToMenu also
        // needs it for its Time.deltaTime timer to advance.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }

    public void GoToMenu()
    {
        Time.timeScale = 1;
        StartCoroutine(LoadScene());
    }

    /// <summary>
    /// Loads "Menu" in the background with activation held back while the loading screen's third
    /// child fills over 4 seconds, then lets the scene switch.
    /// </summary>
    IEnumerator LoadScene()
    {
        loadingScreen.gameObject.SetActive(true);
        AsyncOperation ao = SceneManager.LoadSceneAsync("Menu");
        ao.allowSceneActivation = false;
        float timer = 0;
        while (timer < 4)
        {
            loadingScreen.GetChild(2).GetComponent<Image>().fillAmount =
                timer / 4;
            timer += Time.deltaTime;
            yield return null;
        }
        ao.allowSceneActivation = true;
    }

    /// <summary>
    /// Flips the mode, applies the matching resolution and stores the choice for the next Start.
    /// </summary>
    public void ToggleScreen()
    {
        toggleScreen = !toggleScreen;
        Screen.fullScreen = toggleScreen;

        if (toggleScreen)
        {
            Screen.SetResolution(fullscreen.x, fullscreen.y, true);
            PlayerPrefs.SetInt("toggle", 0);
        }
        else
        {
            Screen.SetResolution(windowed.x, windowed.y, false);
            PlayerPrefs.SetInt("toggle", 1);
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Slider values go straight into the exposed mixer parameters with no conversion.
    /// </summary>
    public void MusicMixer(float musicLevel)
    {
        mixerMusic.SetFloat("musicVol", musicLevel);
    }
    public void EffectsMixer(float effectsLevel)
    {
        mixerEffects.SetFloat("effectsVol", effectsLevel);
    }
}
