/*
 * Tracks step-by-step progress on a Map. At start, each step child's Animator is put into an idle
 * pose chosen by that step's activation setting. After that, every call to the static
 * removeFromList action counts one removed object. When the count reaches the current step's
 * total, that step's animation is played, using the enum value's name as the state name, and the
 * step advances. On the last step the completion is logged instead. The handler is attached only
 * while this component is enabled.
 */
using UnityEngine;
using Steamworks;
using System;
public class GameManager : MonoBehaviour
{
    [SerializeField]
    public Transform levelCompletedParticles;
    [SerializeField]
    private Map currentMap;
    private int stepObjCountNow=0;
    public static Action removeFromList;
   
    
    void Awake()
    {
        // Caps the frame rate at 60 before any Start runs.
        Application.targetFrameRate = 60;
    }
    // Start is called before the first frame update
    void Start()
    {
        LoadMapSteps();
    }
    public void LoadMapSteps()
    {
        // sectedActivation is indexed by child index, so it needs an entry for every child of
        // mainObject. Steps with other activation values keep their Animator's default state.
        for (int i = 0; i < currentMap.mainObject.childCount; i++)
        {
            if (currentMap.sectedActivation[i] == Map.activateAnim.StepGoBottomToMiddle)
            {
                currentMap.mainObject.GetChild(i).GetComponent<Animator>().Play("StepIdleBottom", 0, 0);
            }
            if (currentMap.sectedActivation[i] == Map.activateAnim.StepLevel0)
            {
                currentMap.mainObject.GetChild(i).GetComponent<Animator>().Play("StepIdle", 0, 0);
            }
        }
    }
   
    void OnEnable()
    {
        removeFromList += RemoveFromList;
    }

    void OnDisable()
    {
        removeFromList -= RemoveFromList;
    }

    
    void LoadStep()
    {
    }
    public void RemoveFromList()
    {
        stepObjCountNow++;
        // For example, with objsCount[currentStepNum] = 3, the third call plays the step animation
        // and resets the count to 0.
        if (stepObjCountNow >= currentMap.objsCount[currentMap.currentStepNum])
        {
            stepObjCountNow = 0;
            // currentStepNum is not advanced here, so it never runs past the last index of
            // objsCount.
            if (currentMap.currentStepNum == currentMap.objsCount.Count-1)
            {
                currentMap.mainObject.GetChild(currentMap.currentStepNum).GetComponent<Animator>().Play(currentMap.sectedActivation[currentMap.currentStepNum].ToString(), 0, 0);
                Debug.Log("Map Completed!!!");
                return;
            }
            else
            {
                currentMap.mainObject.GetChild(currentMap.currentStepNum).GetComponent<Animator>().Play(currentMap.sectedActivation[currentMap.currentStepNum].ToString(), 0, 0);
                Debug.Log(currentMap.sectedActivation[currentMap.currentStepNum].ToString());
                currentMap.currentStepNum++;    
                LoadStep();

            }
            


        }
       
        
    }
    
}
