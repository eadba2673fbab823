/*
 * Delay hides the linked disk and disables this collider; RepoDisk restores both 3 seconds later.
 */
using UnityEngine;

public class DiskRepo : MonoBehaviour
{
    [SerializeField] Transform disk;
    public void Delay()
    {
        GetComponent<Collider>().enabled = false;
        disk.gameObject.SetActive(false);
        Invoke("RepoDisk", 3);
    }

    void RepoDisk()
    {
        GetComponent<Collider>().enabled = true;
        disk.gameObject.SetActive(true);
    }
}
