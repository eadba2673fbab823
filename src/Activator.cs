using UnityEngine;

/// <summary>
/// One target of a level step: ObjectActivation tells it the step index, and a disk hit sends that
/// index back and reports one finished object to the GameManager.
/// </summary>
public class Activator : MonoBehaviour
{
    int activationIndex;

    void ActivationIndex(int index)
    {
        activationIndex = index;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Disk"))
        {
            // Hidden at once, so a second hit cannot count twice.
            gameObject.SetActive(false);
            FindObjectOfType<ObjectActivation>().AddActivationCounter(activationIndex);
            if (GameManager.removeFromList != null)
            {
                GameManager.removeFromList();
            }
        }
    }
}
