/*
 * Serializable data record grouping a root transform, a step counter, per-step object counts and
 * an activation animation choice per entry; it has fields only.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Map
{
    public Transform mainObject;
    public int currentStepNum;
    public List<int> objsCount;

    public activateAnim[] sectedActivation;

    public enum activateAnim
    {
        StepGoUp,
        StepGoBottomToMiddle,
        StepLevel0
    }
}
