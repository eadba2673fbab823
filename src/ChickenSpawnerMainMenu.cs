/*
 * Fills empty spawn points with chicken prefabs over and over. Each idle spawner with no child
 * gets an idle chicken half the time, and the runner spawn gets a runner chicken the same way.
 */
using UnityEngine;

public class ChickenSpawnerMainMenu : MonoBehaviour
{
    [SerializeField]
    private Transform idleChicken;
    [SerializeField]
    private Transform runnerChicken;
    [SerializeField]
    private Transform[] idleSpawners;
    [SerializeField]
    private Transform runnerSpawn;
    // Start is called before the first frame update
    void Start()
    {
        Invoke("Spawn", 0);
    }

    void Spawn()
    {
        foreach (Transform spawn in idleSpawners)
        {
            if (spawn.childCount==0)
            {
                // The int overload of Random.Range excludes its upper bound, so this returns 0 or
                // 1.
                if (Random.Range(0, 2) == 1)
                {
                    Transform ch = Instantiate(idleChicken, spawn.position, idleChicken.rotation);
                    // Parenting makes childCount non-zero, so this spawner is skipped while the
                    // chicken remains under it.
                    ch.SetParent(spawn);

                }
            }
        }

        if (runnerSpawn.childCount == 0)
        {
            if (Random.Range(0, 2) == 1)
            {
                Transform ch2 = Instantiate(runnerChicken, runnerSpawn.position, runnerSpawn.rotation);
                ch2.SetParent(runnerSpawn);

            }
            
             
        }
        // Spawn reschedules itself with a delay of 15 to 49 whole seconds.
        Invoke("Spawn", Random.Range(15, 50));
    }


   
}
