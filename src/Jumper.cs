/*
 * Trigger pad that launches objects tagged Player or Chicken upward. Players get their vertical
 * velocity set directly, while chickens get a single upward AddForce. Either launch flashes the
 * pad's material and plays the jump sound at a random volume.
 */
using System.Collections;
using UnityEngine;

public class Jumper : MonoBehaviour
{
    [SerializeField] private int jumpForcePlayer;
    [SerializeField] private int jumpForceChicken;
    [SerializeField] private Material mat1, mat2;
    public AudioClip jumpSound;
    /// <summary>
    /// Shows mat2 for 0.1 s, then restores mat1. StopAllCoroutines runs before each start so that
    /// an earlier flash cannot restore mat1 in the middle of a newer one.
    /// </summary>
    IEnumerator ChangeColor()
    {
        GetComponent<MeshRenderer>().material = mat2;
        yield return new WaitForSeconds(0.1f);
        GetComponent<MeshRenderer>().material = mat1;
    }

    //CUIDADO COM RIGIDBODY MODIFICADOS, NÃO MUDAR VALORES
    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            other.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // The velocity was zeroed on the previous line, so the x read here is 0. The player
            // therefore leaves with velocity (0, jumpForcePlayer, 0).
            other.GetComponent<Rigidbody>().velocity = new Vector3(other.GetComponent<Rigidbody>().velocity.x, jumpForcePlayer, 0);
            StopAllCoroutines();
            StartCoroutine(ChangeColor());
            GetComponent<AudioSource>().PlayOneShot(jumpSound, Random.Range(0.4f, 0.7f));
        }

        if (other.CompareTag("Chicken"))
        {
            other.GetComponent<Rigidbody>().velocity = Vector3.zero;
            other.GetComponent<Rigidbody>().AddForce(Vector3.up * jumpForceChicken);
            GetComponent<AudioSource>().PlayOneShot(jumpSound, Random.Range(0.4f, 0.7f));
            StopAllCoroutines();
            StartCoroutine(ChangeColor());
        }
    }
}
