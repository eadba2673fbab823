/*
 * Runs a five-phase boss fight driven by a life counter that starts at 20 and drops by one for
 * each collision with a "Disk"-tagged object. A timed loop alternates two methods:
 * ActionDelayToStart picks the attack for the current life band, and DelayToAllowNewAttack fires
 * its animation trigger and then either schedules the next cycle or hands off to the
 * Attack2Rotation or RunningFinal coroutines. At life 15, 10, 5 and 0, ReceiveDamage cancels
 * pending invokes, moves the player and swaps the active map. TransitionMaps then restarts the
 * loop once the map slide ends. Update steers the boss's parent only while actionTime is false.
 */
using System.Collections;
using UnityEngine;

public class Boss : MonoBehaviour
{
    /// <summary>
    /// Counts down from 20; the bands above 15, 11–15, 6–10, 1–5 and 0 or below select Attack1
    /// through Attack5.
    /// </summary>
    public int life;
    public AudioSource aSource;
    Rigidbody rb;
    Animator animator;
    public Material selfMat;

    /// <summary>
    /// True while an attack plays, which makes Update skip all steering.
    /// </summary>
    bool actionTime;
    public bool startBattle;

    /// <summary>
    /// Indexed 1 to 4 by the phase changes and Checkpoint, so at least five entries are needed;
    /// maps likewise needs five, and maps[0]'s parent is the root that TransitionMaps slides.
    /// </summary>
    [SerializeField] Transform[] playerSpawns;
    [SerializeField] Transform[] maps;
    [SerializeField] Transform player;
    public CapsuleCollider capsule;
    public AudioClip impatcSound;
    public AudioClip windstormSound;
    public AudioClip bossHitSound;
    public AudioClip faceHitSound;


    void Start()
    {

        capsule.enabled = false;
        rb = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        life = 20;
        startBattle = false;
        actionTime = false;
        // Both fire after 12 seconds, so the boss collider stays off and the attack loop idle
        // until then.
        Invoke("ActionDelayToStart", 12);
        Invoke("activateInitialCollider", 12);

    }

    void activateInitialCollider()
    {
        capsule.enabled = true;

        GameObject.Find("Camera").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// The thresholds test equality and life only drops by one, so each phase change runs once;
    /// hits past zero only flash the material.
    /// </summary>
    void ReceiveDamage()
    {
        aSource.PlayOneShot(bossHitSound, 0.3f);
        selfMat.SetColor("_Color", Color.red);
        life--;
        if (life == 15)
        {
            player.position = playerSpawns[1].position;
            maps[0].gameObject.SetActive(false);
            maps[1].gameObject.SetActive(true);
            // Clears the pending ActionDelayToStart or DelayToAllowNewAttack so the old attack
            // cycle cannot resume mid-transition; TransitionMaps restarts it.
            CancelInvoke();
            animator.SetTrigger("BossAngry");
            StartCoroutine(TransitionMaps());
        }
        if (life == 10)
        {
            aSource.Stop();
            player.position = playerSpawns[2].position;
            maps[1].gameObject.SetActive(false);
            maps[2].gameObject.SetActive(true);
            CancelInvoke();
            // Attack2Rotation was started by its string name, which is what lets this string-based
            // stop end the sweep before the next phase.
            StopCoroutine("Attack2Rotation");
            animator.SetTrigger("BossAngry");
            StartCoroutine(TransitionMaps());
        }
        if (life == 5)
        {
            player.position = playerSpawns[3].position;
            maps[2].gameObject.SetActive(false);
            maps[3].gameObject.SetActive(true);
            CancelInvoke();
            animator.SetTrigger("BossAngry");
            StartCoroutine(TransitionMaps());
        }
        if (life == 0)
        {
            player.position = playerSpawns[4].position;
            maps[3].gameObject.SetActive(false);
            maps[4].gameObject.SetActive(true);
            CancelInvoke();
            animator.SetTrigger("BossAngry");
            StartCoroutine(TransitionMaps());

            GameObject.Find("CamRotHorizontal").GetComponent<FollowPlayer>().enabled = true;
        }
        // Scheduled after any CancelInvoke above, so the red flash is reset after 0.2 seconds.
        Invoke("ReturnSelftMatColor", 0.2f);
    }

    void ReturnSelftMatColor()
    {
        selfMat.SetColor("_Color", Color.white);
    }

    /// <summary>
    /// Freezes the player and slides the map root 30 units along -x at 10 units per second (about 3
    /// s), relative to where it stands now, so four transitions move it 120 units in total.
    /// MoveTowards lands exactly on the target, which ends the loop, returns control and restarts
    /// the attack cycle.
    /// </summary>
    IEnumerator TransitionMaps()
    {

        player.GetComponent<Rigidbody>().isKinematic = true;
        player.GetComponent<PlayerController>().enabled = false;
        Vector3 pos = maps[0].parent.position;
        while (maps[0].parent.position != pos + Vector3.right * -30)
        {
            maps[0].parent.position = Vector3.MoveTowards(maps[0].parent.position,
            pos + Vector3.right * -30, 10 * Time.deltaTime
            );
            yield return null;
        }
        player.GetComponent<PlayerController>().enabled = true;
        player.GetComponent<Rigidbody>().isKinematic = false;
        player.GetComponent<Rigidbody>().useGravity = true;
        Invoke("ActionDelayToStart", 0);
    }

    void Update()
    {

        if (startBattle == false || actionTime == true)
        {
            return;
        }

        // The target is flattened to the parent's height, so the boss turns only about the
        // vertical axis; the Slerp factor 5·deltaTime eases the turn.
        if (life > 15)
        {
            Vector3 pos = player.position;
            pos.y = transform.parent.position.y;
            var target = Quaternion.LookRotation(pos - transform.parent.position);
            transform.parent.rotation = Quaternion.Slerp(
            transform.parent.rotation, target, 5 * Time.deltaTime);
        }

        // Later phases pin the parent to a fixed heading; 180 and -180 degrees yaw are the same
        // direction.
        if (life <= 10 && life > 5)
        {
            transform.parent.rotation = Quaternion.Euler(0, 180, 0);
        }
        if (life <= 5 && life > 0)
        {
            transform.parent.eulerAngles = new Vector3(0, -180, 0);
        }
        if (life <= 0)
        {
            transform.parent.eulerAngles = new Vector3(0, -180, 0);
        }
    }



    /// <summary>
    /// Set by ActionDelayToStart and read one second later by DelayToAllowNewAttack and throughout
    /// Attack2Rotation.
    /// </summary>
    string actName = "Attack1";

    /// <summary>
    /// Clears actionTime so Update can steer for one second, picks the attack for the current band
    /// (life 12 gives Attack2), then schedules it.
    /// </summary>
    void ActionDelayToStart()
    {
        Debug.Log("ActionDelayToStart");
        startBattle = true;
        actionTime = false;

        if (life > 15)
        {
            actName = "Attack1";
        }
        if (life <= 15 && life > 10)
        {
            actName = "Attack2";
        }
        if (life <= 10 && life > 5)
        {
            actName = "Attack3";
        }
        if (life <= 5 && life > 0)
        {
            actName = "Attack4";

        }
        if (life <= 0)
        {
            actName = "Attack5";
        }
        Debug.Log(actName);
        Invoke("DelayToAllowNewAttack", 1);
    }

    /// <summary>
    /// Attacks 1, 3 and 4 loop every 4 seconds (1 s gap plus 3 s here); Attack2 and Attack5 return
    /// early and leave the next step to their coroutines, so actionTime stays true through them.
    /// </summary>
    void DelayToAllowNewAttack()
    {

        actionTime = true;
        animator.SetTrigger(actName);

        if (actName.Equals("Attack2"))
        {
            StartCoroutine("Attack2Rotation");
            return;
        }
        if (actName.Equals("Attack5"))
        {
            StartCoroutine(RunningFinal());
            return;
        }
        Invoke("ActionDelayToStart", 3);

    }



    /// <summary>
    /// Snaps the parent to yaw 240, then sweeps to 105 and back at 10 degrees per second, 13.5
    /// seconds each way. It exits if actName changes; otherwise it calls DelayToAllowNewAttack
    /// directly, so Attack2 repeats without the steering gap until the next phase change.
    /// </summary>
    IEnumerator Attack2Rotation()
    {
        float rot1 = 105;
        float rot2 = 240;

        aSource.PlayOneShot(windstormSound);
        transform.parent.eulerAngles = new Vector3(0, rot2, 0);
        while (transform.parent.eulerAngles.y > rot1)
        {
            if (!actName.Equals("Attack2"))
                yield break;
            transform.parent.eulerAngles = Vector3.MoveTowards(transform.parent.eulerAngles,
            new Vector3(0, rot1, 0), 10 * Time.deltaTime);
            yield return null;
        }
        while(transform.parent.eulerAngles.y < rot2)
        {
            if (!actName.Equals("Attack2"))
                yield break;
            transform.parent.eulerAngles = Vector3.MoveTowards(transform.parent.eulerAngles,
            new Vector3(0, rot2, 0), 10 * Time.deltaTime);
            yield return null;
        }
        aSource.Stop();

        Invoke("DelayToAllowNewAttack", 0);
        Debug.Log("DelayToAllow");
    }

    /// <summary>
    /// Places the boss at z 0 facing 180 and moves it toward z -121 at 1.5 units per second, about
    /// 81 seconds. A distance above -3 means the player is less than 3 units ahead in the run
    /// direction, or behind, so the player is stopped and loses its collider, and the chase ends
    /// before the waiting animation.
    /// </summary>
    IEnumerator RunningFinal()
    {

        var finalPos = new Vector3(-1.45f, 1, -121f);
        transform.GetComponent<Collider>().enabled = false;
        transform.parent.eulerAngles = new Vector3(0, 180, 0);
        transform.parent.position = new Vector3(-1.45f, 1, 0f);
        while (transform.parent.position != finalPos)
        {

            transform.parent.position = Vector3.MoveTowards(
                transform.parent.position, finalPos, 1.5f * Time.deltaTime
            );

            float distance = player.position.z - transform.parent.position.z;

            if (distance > -3)
            {
                player.GetComponent<Rigidbody>().velocity = Vector3.zero;
                player.GetComponent<Collider>().enabled = false;
                this.GetComponent<AudioSource>().PlayOneShot(faceHitSound);
                yield break;
            }
            yield return null;
        }
        animator.Play("BossWaitingPlayer");

    }

    /// <summary>
    /// Moves the player to the last spawn with its Rigidbody kinematic during the move, re-enables
    /// its collider, and stops every coroutine here before RunningFinal restarts from z 0.
    /// </summary>
    public void Checkpoint()
    {


        player.GetComponent<Rigidbody>().isKinematic = true;
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        player.GetComponent<Collider>().enabled = true;
        player.position = playerSpawns[4].position;
        player.GetComponent<Rigidbody>().isKinematic = false;
        player.GetComponent<Rigidbody>().useGravity = true;
        StopAllCoroutines();
        StartCoroutine(RunningFinal());
    }

    void OnCollisionEnter(Collision collision)
    {

        if (collision.transform.CompareTag("Disk"))
        {
            ReceiveDamage();
        }
    }

    /// <summary>
    /// Plays the impact sound and asks the scene's "Camera" object to shake.
    /// </summary>
    public void AnimationCamShake()
    {
        GameObject.Find("Camera").GetComponent<BossFightCamera>().CameraShake();
        aSource.PlayOneShot(impatcSound);
    }


}
