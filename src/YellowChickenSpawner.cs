/*
 * Spawns a yellow chicken at this object's position every 0.5 s while spawnedChickens holds fewer
 * than chickensCountSameTime entries. This code only adds to the list, so spawning stops at the
 * cap unless the list shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

public class YellowChickenSpawner : MonoBehaviour
{
    [SerializeField] private List<Transform> spawnedChickens;
    [SerializeField] private int chickensCountSameTime;
    [SerializeField] private Transform yellowChickenPrefab;
    private void OnEnable()
    {
        // CancelInvoke clears any pending timer, so re-enabling does not start a second spawn
        // loop.
        CancelInvoke();
        IdleSpawner();
    }
    void IdleSpawner()
    {
        // The next call is scheduled first, so the loop keeps running every 0.5 s even when at the
        // cap.
        Invoke("IdleSpawner",0.5f);
        if(spawnedChickens.Count<chickensCountSameTime)
        {
            Spawn();
        } 
    }
    void Spawn()
    {
        Transform item = Instantiate(yellowChickenPrefab,transform.position, yellowChickenPrefab.rotation);
        spawnedChickens.Add(item);
    }
}
