/*
 * Launches a disk flat along its heading at 5.5 units per second and destroys it after 7 seconds,
 * on its fourth collision, or on hitting a "Chicken". Wind-zone triggers push it while it is
 * inside them.
 */
using UnityEngine;

public class Disk : MonoBehaviour
{
    float speed = 5.5f;
    int colCont;
    AudioSource aSource;
    public AudioClip hitClip;
    void Start()
    {
        aSource = GetComponent<AudioSource>();
        Destroy(gameObject, 7);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        GetComponent<Rigidbody>().velocity = transform.forward * speed;
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Every collision plays the hit clip at raised pitch before the destroy checks.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        
        aSource.pitch = 1.5f;
        aSource.PlayOneShot(hitClip, 0.5f);
        colCont++;
        if (collision.collider.CompareTag("Chicken"))
        {
            Destroy(gameObject);
        }

        if (colCont >= 4)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("WindZone"))
        {
            // Applied each physics step while inside, along the zone's forward direction, so
            // longer exposure bends the path more.
            GetComponent<Rigidbody>().AddForce(other.transform.forward * 7,
            ForceMode.Force);
        }
    }
}
