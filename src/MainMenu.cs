/*
 * Rebuilds the menu hub from PlayerPrefs each time it is enabled. It hides the cursor and, if the
 * Credits key is set, starts the party and shows the credits once. It reads the unlocked level, or
 * on first run seeds it and shows the outdoor tutorial. It toggles the music box and tutorial,
 * restores the disk color, and then decides which portals and diamonds appear. Portals come in
 * blocks of four, each revealed once the level reaches its threshold.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private Transform[] portalList;
    [SerializeField]
    private Transform[] diamondList;
    [SerializeField]
    private Transform musicBox;
    public Transform tutorialOutdoors;
    [SerializeField]
    private Material diskColor;
    [SerializeField]
    private int currentLevel = 1;
    public AudioClip endGameMusic;
    public Transform creditImg;
    void RemoveCredits()
    {
        creditImg.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        Cursor.visible = false;

        if (PlayerPrefs.HasKey("Credits"))
        {
            // Deleting the key first means the credits play only once per time the key is set.
            PlayerPrefs.DeleteKey("Credits");
            GameObject.Find("MusicBox").GetComponent<ActivateParty>().Activate();
            creditImg.gameObject.SetActive(true);
            Invoke("RemoveCredits", 15);
        }

        if (PlayerPrefs.HasKey("CurrentLevel"))
        {
            currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        }
        else
        {
            // On first run the stored value is 1, but currentLevel keeps its serialized default
            // for this pass.
            PlayerPrefs.SetInt("CurrentLevel",1);// the tutorial counts as 1, so we start at the first level
            tutorialOutdoors.gameObject.SetActive(true);
        }

        // The music box appears only from level 18 onward.
        if (currentLevel >= 18)
        {
            musicBox.gameObject.SetActive(true);
        }
        else
        {
            musicBox.gameObject.SetActive(false);
        }

        if (currentLevel > 1)
        {
            tutorialOutdoors.gameObject.SetActive(false);
        }
        else
        {
            tutorialOutdoors.gameObject.SetActive(true);
        }

        // An unrecognized stored name leaves the material color as it is. With no key, Blue is
        // saved, but no color is applied during this pass.
        if (PlayerPrefs.HasKey("DiskColor"))
        {
            string diskColorType = PlayerPrefs.GetString("DiskColor");
            if (diskColorType.Equals("Yellow"))
            {
                diskColor.color = Color.yellow;
            }
            if (diskColorType.Equals("Blue"))
            {
                diskColor.color = Color.cyan;
            }
                
            if (diskColorType.Equals("Red"))
            {
                diskColor.color = Color.red;
            }
        }
        else
        {
            PlayerPrefs.SetString("DiskColor", "Blue");
        }
        // Each portal starts hidden with its collider off, and the blocks below turn them back on.
        // The later blocks test i < 8, i < 12 and i < 16, so they also cover earlier indices. At
        // level 9, for example, portals 0 to 11 are shown and 0 to 8 are enabled.
        for (int i=0;i<portalList.Length;i++)
        {
            portalList[i].gameObject.SetActive(false);
            portalList[i].GetComponent<Collider>().enabled = false;
            // This holds for any non-negative level, so the first four portals are always shown.
            if (currentLevel>=0)
            {
                if (i<4)// 0 to 3
                {
                    // Child 1 marks an open portal; portal i opens once currentLevel is at least i
                    // + 1.
                    if(i + 1 <= currentLevel)
                    {
                        portalList[i].GetChild(1).gameObject.SetActive(true);
                        portalList[i].GetComponent<Collider>().enabled = true;
                    }
                    portalList[i].gameObject.SetActive(true);
                }
            }

            if (currentLevel >=4)// when we have finished the level 3 show diamond
            {
                if (i < 8)// 4 to 7
                {
                    diamondList[0].gameObject.SetActive(true);

                    if (i + 1 <= currentLevel)
                    {
                        portalList[i].GetChild(1).gameObject.SetActive(true);
                        portalList[i].GetComponent<Collider>().enabled = true;
                    }
                    portalList[i].gameObject.SetActive(true);
                }
            }

            if (currentLevel >= 8)// show second diamond
            {
                if (i < 12)// 8 to 11
                {
                    diamondList[1].gameObject.SetActive(true);
                    if (i + 1 <= currentLevel)
                    {
                        portalList[i].GetChild(1).gameObject.SetActive(true);
                        portalList[i].GetComponent<Collider>().enabled = true;
                    }
                    portalList[i].gameObject.SetActive(true);
                }
            }

            if (currentLevel >= 12)
            {
                if (i < 16)// 12 to 15
                {
                    diamondList[2].gameObject.SetActive(true);
                    if (i + 1 <= currentLevel)
                    {
                        portalList[i].GetChild(1).gameObject.SetActive(true);
                        portalList[i].GetComponent<Collider>().enabled = true;
                    }
                    portalList[i].gameObject.SetActive(true);
                }
            }

            // Only index 16, the seventeenth portal, belongs to this block, and from level 17 it
            // is both shown and opened.
            if (currentLevel >= 17)
            {
                if (i == 16)// 17
                {
                    diamondList[3].gameObject.SetActive(true);
                    if (i + 1 <= currentLevel)
                    {
                        portalList[i].GetChild(1).gameObject.SetActive(true);
                        portalList[i].GetComponent<Collider>().enabled = true;
                    }
                    portalList[i].gameObject.SetActive(true);
                }
            }
            





            // Child 0 marks a finished level. Portal i gets it only when currentLevel exceeds i +
            // 1, so at level 5 portals 0 to 3 are marked and portal 4 is open but unmarked.
            if (i + 1 < currentLevel)
            {
                portalList[i].GetChild(0).gameObject.SetActive(true);
            }
        }
    }
}
