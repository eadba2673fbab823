/*
 * Runs a staged activation sequence over activationList. In each entry, child 0 holds activators,
 * child 1 holds objects revealed when the step completes, and child 2 holds objects removed then.
 * Start hides everything and shows step 0, sending each activator its step index. Each
 * AddActivationCounter call counts one activation. Once the count matches the step's activator
 * total, both groups are switched with particles, the counter resets and the next step is shown.
 * After the last step the chicken spawners are switched on; in a final stage they switch on
 * earlier.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectActivation : MonoBehaviour
{
    [SerializeField]
    private List<Transform> activationList;
    [SerializeField]
    private ParticleSystem activationParticle;
    [SerializeField]
    private int activationCounter=0;
    [SerializeField]
    private int currentStep = 0;

    [SerializeField]
    private bool finalStage;
    [SerializeField]
    private List<Transform> finalStageChickenSpawner;

    // Start is called before the first frame update
    void Start()
    {
        currentStep = 0;
        HideAllSteps();
        ShowStep(currentStep);
    }

    void HideAllSteps()
    {
        // Every entry needs at least three children because groups 0, 1 and 2 are read directly.
        // For activators, only their first child is hidden, not the activator itself.
        for (int i = activationList.Count-1; i >=0  ; i--)
        {
            for (int j=0;j<activationList[i].childCount;j++)
            {          
                for (int k = 0; k < activationList[i].GetChild(0).childCount; k++)
                {
                    activationList[i].GetChild(0).GetChild(k).GetChild(0).gameObject.SetActive(false);
                }
                for (int k = 0; k < activationList[i].GetChild(1).childCount; k++)
                {
                    activationList[i].GetChild(1).GetChild(k).gameObject.SetActive(false);
                }
                for (int k = 0; k < activationList[i].GetChild(2).childCount; k++)
                {
                    activationList[i].GetChild(2).GetChild(k).gameObject.SetActive(false);
                }
            }
        }
    }
    void ShowStep(int stepNum)
    {
        for (int j = 0; j < activationList[stepNum].GetChild(0).childCount; j++)
        {
            // The visible part of each activator is its first child, so that object is enabled,
            // messaged and used as the particle position.
            activationList[stepNum].GetChild(0).GetChild(j).GetChild(0).gameObject.SetActive(true);
            // SendMessage delivers stepNum to any ActivationIndex method on that object's
            // components.
            activationList[stepNum].GetChild(0).GetChild(j).GetChild(0).gameObject.SendMessage("ActivationIndex", stepNum);
            Instantiate(activationParticle, activationList[stepNum].GetChild(0).GetChild(j).GetChild(0).position, Quaternion.identity);
        }
        for (int k = 0; k < activationList[stepNum].GetChild(1).childCount; k++)
        {
            // Group 1 stays hidden until the step completes, while group 2 is shown during the
            // step.
            activationList[stepNum].GetChild(1).GetChild(k).gameObject.SetActive(false);
        }
        for (int k = 0; k < activationList[stepNum].GetChild(2).childCount; k++)
        {
            activationList[stepNum].GetChild(2).GetChild(k).gameObject.SetActive(true);
        }

    }
    public void AddActivationCounter(int index)
    {
        // In a final stage the spawners switch on when the second activation of a step arrives,
        // i.e. when the counter moves from 1 to 2; otherwise only after the last step.
        if (finalStage && activationCounter == 1)
        {
            foreach (var x in finalStageChickenSpawner)
            {
                x.gameObject.SetActive(true);
            }
            
        }      

        // In a final stage the spawner check above runs before this increment, so it fires on the
        // second call of a step.
        activationCounter++;

        // One counter serves all steps and is compared with the given index's activator count. A
        // step with three activators completes on the third call.
        if (activationCounter == activationList[index].GetChild(0).childCount)
        {
            foreach (Transform x in activationList[index].GetChild(1))
            {
                x.gameObject.SetActive(true);
                Vector3 pos = x.position;
                // Particles spawn at the renderer's bounds center if there is one, otherwise the
                // collider's, otherwise the transform position.
                if (x.GetComponent<Renderer>())
                {
                    pos = x.GetComponent<Renderer>().bounds.center;
                }
                else if (x.GetComponent<Collider>())
                {
                    pos = x.GetComponent<Collider>().bounds.center;
                }
                Instantiate(activationParticle, pos, Quaternion.identity);
            }
            // Group 2 objects are hidden the same way, with a particle burst at their center.
            foreach (Transform x in activationList[index].GetChild(2))
            {
                x.gameObject.SetActive(false);
                Vector3 pos = x.position;
                if (x.GetComponent<Renderer>())
                {
                    pos = x.GetComponent<Renderer>().bounds.center;
                }
                else if (x.GetComponent<Collider>())
                {
                    pos = x.GetComponent<Collider>().bounds.center;
                }
                Instantiate(activationParticle, pos, Quaternion.identity);
            }
            activationCounter = 0;
            currentStep++;
            // Once currentStep passes the last index, no step is shown and the spawners are
            // switched on.
            if (currentStep < activationList.Count)
            {
                ShowStep(currentStep);
            }
            else
            {
                foreach(var x in finalStageChickenSpawner)
                {
                    x.gameObject.SetActive(true);
                }

            }
            
        }
    }
}
