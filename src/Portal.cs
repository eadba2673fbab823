/*
 * Teleports entering disks, players and non-boss chickens to a linked exit portal. It keeps their
 * speed but redirects it along the exit's forward direction. An object named Car is moved and
 * turned instead. The exit is marked closed for 1 s so the arrival does not bounce straight back,
 * and both portals flash while a sound plays.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    [SerializeField] private Transform outPortal;
    public ParticleSystem flashParticle;
    /// <summary>
    /// While true, entries into this portal are ignored. The partner portal sets it, and
    /// OpenOutPortal clears it.
    /// </summary>
    public bool isClosed;
    public AudioClip portalSound;
    private void OnTriggerEnter(Collider other)
    {

        if(isClosed)//PARA DE JOGAR O PLAYER DE UM PORTAL PARA O OUTRO QUANDO SAIR DO PRIMEIRO PORTAL
        {
            return;
        }

        if (other.CompareTag("Disk") || other.CompareTag("Player") || (other.CompareTag("Chicken")&&!other.name.Equals("BOSS")))
        {
            // The exit is closed before the move, because placing the object inside its trigger
            // fires the exit's OnTriggerEnter.
            outPortal.GetComponent<Portal>().isClosed = true;
            other.transform.position = outPortal.position;
            if (other.CompareTag("Player"))
            {
                // The player keeps its facing. The flag stops PlayerController's movement from
                // overriding the portal velocity.
                other.GetComponent<PlayerController>().ThrowedByPortal = true;
            }
            else
            {
                other.transform.forward = outPortal.forward;
            }
            // The speed is kept and the direction replaced: a body falling at 10 leaves along
            // outPortal.forward at 10.
            other.GetComponent<Rigidbody>().velocity = outPortal.forward * other.GetComponent<Rigidbody>().velocity.magnitude;
            // Vertical exit speed is clamped to between -20 and 20. A straight-up exit at 30
            // becomes (0, 20, 0).
            if (other.GetComponent<Rigidbody>().velocity.y > 20)
            {   
                other.GetComponent<Rigidbody>().velocity = new Vector3(other.GetComponent<Rigidbody>().velocity.x, 20, other.GetComponent<Rigidbody>().velocity.z);
            }
            if (other.GetComponent<Rigidbody>().velocity.y < -20)
            {  
                other.GetComponent<Rigidbody>().velocity = new Vector3(other.GetComponent<Rigidbody>().velocity.x, -20, other.GetComponent<Rigidbody>().velocity.z);
            }

            flashParticle.Emit(1);
            outPortal.GetComponent<Portal>().flashParticle.Emit(1);
            GetComponent<AudioSource>().PlayOneShot(portalSound);
            // Reopens the exit 1 s later.
            Invoke("OpenOutPortal", 1f);
        }

        // The car is moved and turned, but its velocity is untouched.
        if (other.name.Equals("Car"))
        {
            outPortal.GetComponent<Portal>().isClosed = true;
            other.transform.position = outPortal.position;
            other.transform.forward = outPortal.forward;
            flashParticle.Emit(1);
            outPortal.GetComponent<Portal>().flashParticle.Emit(1);
            GetComponent<AudioSource>().PlayOneShot(portalSound);
            Invoke("OpenOutPortal", 1f);
        }
    }
    void OpenOutPortal()
    {
        outPortal.GetComponent<Portal>().isClosed = false;
    }
}
