/*
 * On Player contact, saves the color name under DiskColor, applies the color to the shared
 * material and plays the collect sound. It also sets and stores the Steam achievement named COLOR_
 * plus that name. MainMenu restores only Yellow, Blue and Red from that key.
 */
using UnityEngine;
using Steamworks;
public class YellowDisk : MonoBehaviour
{
    [SerializeField]
    private Material material;
    [SerializeField]
    private Color targetColor;
    [SerializeField]
    private string targetColorName;
    [SerializeField]
    private AudioClip collectSound;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerPrefs.SetString("DiskColor", targetColorName);
            material.color = targetColor;
            GetComponent<AudioSource>().PlayOneShot(collectSound);
            SteamUserStats.SetAchievement("COLOR_" + targetColorName);
            SteamUserStats.StoreStats();
        }
    }
}
