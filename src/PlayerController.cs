/*
 * Drives the player character. Each frame it reads movement, aim, throw and jump input, and in the
 * physics step it applies the movement and extra gravity. It also reacts to falls, disk hits, disk
 * pickups, level goals and wind zones. Update calls PlayerMovement, PlayerThrowDisk and PlayerJump
 * only while stopPlayerController is false. PlayerMovement stores dir, which FixedUpdate then
 * applies with MovePosition. Level progress is saved in PlayerPrefs under CurrentLevel and is
 * unlocked through Steam achievements when a goal object is touched.
 */
using Steamworks;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    Transform safeArea;
    [SerializeField] private Transform targetRotPivot;
    [SerializeField] private LayerMask raycastPlaneLayer;
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private LayerMask floorShadowLayer;
    [SerializeField] private Transform disk;
    [SerializeField] private Transform diskPivot;
    [SerializeField] private ParticleSystem runParticle;
    [SerializeField] private ParticleSystem JumpParticle;
    [SerializeField] private Transform handDisk;
    [SerializeField] private LineRenderer floorLine;
    [SerializeField] private Transform floorShadow;
    [SerializeField] private Transform joystickCamLine;
    Vector3 externalForcePlayer;
    [SerializeField] private Transform playerSpawn;
    [SerializeField] private Transform playerSpawnFirst;
    [SerializeField] private float jumpForce;
    [SerializeField] private float runSpeed;
    [SerializeField] private float fallSpeed;
    /// <summary>
    /// Cleared on each jump and set again by JumpDelay 0.6 s later, so jumps are at least 0.6 s
    /// apart even while grounded.
    /// </summary>
    bool allowJump;
    /// <summary>
    /// True while the ground check finds nothing or a jump has started. It selects the heavier
    /// extra gravity in FixedUpdate and the weaker wind push in OnTriggerStay.
    /// </summary>
    bool isJumping;
    /// <summary>
    /// Set while airborne, so the landing sound and the particle burst play once, on the first
    /// grounded frame.
    /// </summary>
    bool emitJumpParticle;
    /// <summary>
    /// Blocks input handling and FixedUpdate forces. It is set on a fall below y -6 or a disk hit,
    /// and cleared by a respawn or by AllowPlayerController.
    /// </summary>
    bool stopPlayerController;
    Vector3 dir;
    Animator skinAnimator;
    Rigidbody rb;
    Transform diskThrowed;
    float pauseMoveAfterThrow;
    /// <summary>
    /// Set by Portal. While it is true and there is no move input, FixedUpdate skips MovePosition
    /// so the portal's velocity carries the player. It is cleared on touching ground.
    /// </summary>
    [SerializeField] private bool throwedByPortal;
    public Animator SkinAnimator { 
       get
        {
            return skinAnimator;
        }
        set
        {
            skinAnimator= value;
        }
    }
    public bool ThrowedByPortal { get => throwedByPortal; set => throwedByPortal = value; }
    /// <summary>
    /// True between picking up a disk at DiskRepo and throwing it. It gates both the throw and any
    /// further pickup.
    /// </summary>
    bool hasDisk;
    public bool insideCar;
    Vector3 lastMousePos;
    /// <summary>
    /// Switched to true by any mouse movement and to false by right-stick aim. It chooses which
    /// device aims the character.
    /// </summary>
    bool usingMouse;
    Transform fadeBackground;
    [SerializeField] private AudioClip throwSound,fallSound,hitGroundSound,jumpSound,winSound,takeDiskSound,footStepsSound, bossStarSound;
    AudioSource aSource;

    void Awake()
    {
        lastMousePos = Vector3.zero;
        // Uses playerSpawnFirst only when the saved CurrentLevel is 1 or less and that spawn is
        // assigned. In every other case, including no saved level, playerSpawn is used.
        if (PlayerPrefs.HasKey("CurrentLevel"))
        {
            if (PlayerPrefs.GetInt("CurrentLevel") <= 1)
            {
                if(playerSpawnFirst!=null)
                {
                    transform.position = playerSpawnFirst.position;
                }
                else
                {
                    transform.position = playerSpawn.position;
                }
            }
            else
            {
                transform.position = playerSpawn.position;
            }
        }
        else
        {
            transform.position = playerSpawn.position;
        }

        allowJump = true;
        rb = GetComponent<Rigidbody>();
        aSource = GetComponent<AudioSource>();
        // The Animator is taken from the first child, so the skin must stay child 0.
        SkinAnimator = transform.GetChild(0).GetComponent<Animator>();
        // An object named BackgroundBlack must exist in the scene, or Find returns null and
        // .transform throws.
        fadeBackground = GameObject.Find("BackgroundBlack").transform;

        // The prefab reference is replaced by its own instance. From here on the field points at a
        // scene object, which FixedUpdate moves and toggles.
        floorShadow = Instantiate(floorShadow);
    }
    void Update()
    {
        // Because the flag is checked first, the fall sound and the respawn or fade start only
        // once per fall. The Menu and 17 scenes respawn after 2 s; any other scene fades to black.
        if (!stopPlayerController && transform.position.y<-6) 
        {
            stopPlayerController = true;
            aSource.PlayOneShot(fallSound);
            if(SceneManager.GetActiveScene().name.Equals("Menu"))
            {
                Invoke("RespawnPlayerOnMenu", 2f);
            }
            else if (SceneManager.GetActiveScene().name.Equals("17"))
            {
                Invoke("RespawnPlayerOnMenu", 2f);
            }
            else
            {
                fadeBackground.GetComponent<OpenChickenMask>().FadeToBlack();
            }
        }
        if (!stopPlayerController)
        {
            PlayerMovement();
            PlayerThrowDisk();
            PlayerJump();
        }
    }

    /// <summary>
    /// In scene 17 the BOSS life decides the outcome. At 0 its Checkpoint runs and control returns;
    /// otherwise the fade runs. Elsewhere the player is put back on playerSpawn with velocity
    /// cleared.
    /// </summary>
    void RespawnPlayerOnMenu()
    {
        if (SceneManager.GetActiveScene().name.Equals("17"))
        {
            if(GameObject.Find("BOSS").GetComponent<Boss>().life==0)
            {
                GameObject.Find("BOSS").GetComponent<Boss>().Checkpoint();
                stopPlayerController = false;
            }
            else
            {
                fadeBackground.GetComponent<OpenChickenMask>().FadeToBlack();
            }          
        }
        else
        {
            stopPlayerController = false;
            rb.velocity = Vector3.zero;
            transform.position = playerSpawn.position;
        }
    }
    void PlayerMovement()
    {   
        // Normalizing keeps diagonal speed equal to straight speed: input (1,0,1) becomes length 1
        // and is then scaled by runSpeed.
        dir = new Vector3(Input.GetAxisRaw("Horizontal"), 0f, Input.GetAxisRaw("Vertical")).normalized * runSpeed;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Vector3 targetRot = new Vector3(Input.GetAxisRaw("HorizontalRight"), 0f, Input.GetAxisRaw("VerticalRight")).normalized;
        Quaternion quat = Quaternion.identity;
        // Any change in mouse position switches aiming to mouse mode and hides the cursor.
        if (Input.mousePosition != lastMousePos)
        {
            lastMousePos= Input.mousePosition;
            usingMouse = true;
            Cursor.visible = false;
        }
        if (targetRot != Vector3.zero || dir != Vector3.zero)
        {

            // Right-stick aim snaps the rotation at once, shows the joystick line and leaves mouse
            // mode. Without it, the body turns toward the move direction instead.
            if (targetRot != Vector3.zero)
            {
                quat = Quaternion.LookRotation((transform.position + targetRot) - transform.position);
                transform.rotation = quat;
                joystickCamLine.gameObject.SetActive(true);
                Cursor.visible = false;
                usingMouse = false;
            }
            else
            {
                joystickCamLine.gameObject.SetActive(false);
                if (dir != Vector3.zero)
                {
                    quat = Quaternion.LookRotation((transform.position + dir) - transform.position);
                    // The factor 10 × deltaTime at 60 fps is about 0.17, so each frame covers
                    // roughly a sixth of the remaining turn.
                    transform.rotation = Quaternion.Slerp(transform.rotation, quat, 10f * Time.deltaTime);
                }
            }
        }

        // The walk animation and run particles are on only while there is move input and the
        // player is not airborne.
        if (dir == Vector3.zero)
        {
            runParticle.emissionRate = 0;
            SkinAnimator.SetBool("Walk", false);
        }
        else if (!isJumping)
        {
            // A footstep starts only when aSource reports it is not playing, so steps do not
            // stack.
            if(SkinAnimator.GetBool("Walk")&&!aSource.isPlaying)
            aSource.PlayOneShot(footStepsSound,Random.Range(0.35f,0.55f));
            runParticle.emissionRate = 10;
            SkinAnimator.SetBool("Walk", true);
        }
        else
        {
            runParticle.emissionRate = 0;
            SkinAnimator.SetBool("Walk", false);
        }
        //TARGET PARA O AIM MOUSE
        if (usingMouse)
        {
            joystickCamLine.gameObject.SetActive(false);
            // Moves targetRotPivot to where the mouse ray meets raycastPlaneLayer. If nothing is
            // hit, the pivot keeps its previous position.
            if (Physics.Raycast(ray, out hit, 1000f, raycastPlaneLayer))
            {
                if (hit.collider != null)
                {
                    targetRotPivot.position = hit.point;
                }
            }

            Vector3 aimPoint = targetRotPivot.position;
            // Flattening the aim point to the player's height keeps the turn around the vertical
            // axis only.
            aimPoint.y = transform.position.y;
            quat = Quaternion.LookRotation(aimPoint - transform.position);


            // Mouse aim turns the body only while standing still; while moving, the move direction
            // wins.
            if (dir == Vector3.zero)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, quat, 10f * Time.deltaTime);
            }
        }
    }

    void PlayerThrowDisk()
    {
        Vector3 flatPosition = transform.position;
        flatPosition.y = 0;

        // A throw needs a held disk, a press this frame, and a timeScale of exactly 1.
        if (hasDisk && Input.GetButtonDown("Fire1") && Time.timeScale == 1)
        {
            // Probes a 0.2-radius sphere half the collider's depth in front of the capsule center.
            // If it touches groundLayer, the throw is refused and the disk stays in hand.
            Collider[] colls = Physics.OverlapSphere(GetComponent<CapsuleCollider>().bounds.center + transform.forward * GetComponent<Collider>().bounds.size.z / 2, 0.2f, groundLayer);
            print(colls.Length);
            if (colls.Length == 0)
            {
                hasDisk = false;
                // The random pitch stays on aSource for every later sound until a goal resets it
                // to 1.
                aSource.pitch= Random.Range(0.91f,1.05f);
                aSource.PlayOneShot(throwSound, Random.Range(0.5f, 0.85f));
                handDisk.gameObject.SetActive(false);
                if (usingMouse)
                {
                    // In mouse mode the body faces the aim pivot as seen from a point at height 0
                    // before the disk spawns.
                    transform.rotation = Quaternion.LookRotation(targetRotPivot.position - flatPosition);
                }
              
                // The disk spawns at diskPivot with diskPivot's rotation, so it follows the facing
                // set above.
                diskThrowed = Instantiate(disk, diskPivot.position, diskPivot.rotation);
                SkinAnimator.SetTrigger("Throw");
            }
        }
    }


    /// <summary>
    /// Jump entry point for outside callers. Unlike PlayerJump, it skips the ground check and
    /// allowJump, and it zeroes all velocity rather than only the vertical part.
    /// </summary>
    public void PlayerJumpCar()
    {
        aSource.PlayOneShot(jumpSound,Random.Range(0.1f,0.3f));
        isJumping = true;
        emitJumpParticle = false;
        allowJump = false;
        rb.velocity = Vector3.zero;
        rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        SkinAnimator.SetTrigger("Jump");
        SkinAnimator.SetBool("Fall", true);
        StartCoroutine(JumpDelay());
    }
    void PlayerJump()
    {
        // Ground counts only within 0.09 of transform.position.
        Collider[] colls = Physics.OverlapSphere(transform.position, 0.09f, groundLayer);
        //POSICIONAR CHARACTER SOBRE CHAO
        if (colls.Length > 0)
        {
            ThrowedByPortal = false;//DEIXAR DE SER JOGADO POR PORTAL, PARA EVITAR BUG
            // Friction is 1 on the ground and 0 in the air, so the airborne capsule slides along
            // surfaces.
            GetComponent<CapsuleCollider>().material.dynamicFriction = 1;
            if (emitJumpParticle)
            {
                aSource.PlayOneShot(hitGroundSound, Random.Range(0.7f, 1f));
                JumpParticle.Emit(15);
                emitJumpParticle = false;
            }
            isJumping = false;
            //FALL
            SkinAnimator.SetBool("Fall", false);

            if (allowJump && Input.GetButtonDown("Jump"))
            {
                aSource.PlayOneShot(jumpSound, Random.Range(0.1f, 0.3f));
                isJumping = true;
                emitJumpParticle = false;
                allowJump = false;
                // Horizontal velocity is kept and vertical velocity is cleared, so the impulse
                // gives the same lift whether the player was rising or sinking.
                rb.velocity= new Vector3(rb.velocity.x, 0, rb.velocity.z);
                rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
                SkinAnimator.SetTrigger("Jump");
                SkinAnimator.SetBool("Fall", true);
                StartCoroutine(JumpDelay());
            }
        }
        else
        {
            isJumping = true;
            GetComponent<CapsuleCollider>().material.dynamicFriction = 0;
            emitJumpParticle = true;
            // The Fall animation is set once when leaving the ground; inside a car it is forced
            // off.
            if(colls.Length==0 && !SkinAnimator.GetBool("Fall"))
            {
                if (!insideCar)
                {
                    SkinAnimator.SetBool("Fall", true);
                }
                else
                {
                    SkinAnimator.SetBool("Fall", false);
                }
            }
        }
    }

    /// <summary>
    /// Re-enables jumping 0.6 s after a jump starts.
    /// </summary>
    IEnumerator JumpDelay()
    {
        yield return new WaitForSeconds(0.6f);
        allowJump = true;
    }
    void FixedUpdate()
    {

        RaycastHit hit;
        Vector3 pos = transform.position;
        // The ray starts 0.1 above the feet, so the measured distance includes that 0.1. Standing
        // on ground gives about 0.1, and the line and shadow appear only above 0.5, about 0.4 off
        // the floor.
        pos.y += 0.1f;
        if (Physics.Raycast(pos, Vector3.down, out hit, 50, floorShadowLayer))
        {
            float distance = pos.y - hit.point.y;
            if (distance > 0.5f)
            {
                floorLine.gameObject.SetActive(true);
                floorShadow.gameObject.SetActive(true);
            }
            else
            {
                floorLine.gameObject.SetActive(false);
                floorShadow.gameObject.SetActive(false);
            }

            if (hit.collider != null)
            {
                // The line's second point is placed at distance × -2.7 along up; a gap of 1 gives
                // (0, -2.7, 0).
                floorLine.SetPosition(1, Vector3.up * distance * -2.7f);
                Vector3 pos2 = hit.point;
                // The shadow sits 0.1 above the hit point.
                pos2.y += 0.1f;
                floorShadow.position = pos2;               
            }
            else
            {
                floorLine.SetPosition(1, Vector3.zero);
            }
        }
        else
        {
            floorLine.gameObject.SetActive(false);
            floorShadow.gameObject.SetActive(false);
        }


        // Gravity is boosted by an extra downward force of 12 while airborne and 5 on the ground.
        // Movement is skipped while the player is thrown by a portal and has no move input.
        if (!stopPlayerController)
        {
            //DEIXAR MAIS PESANDO A PARTIR DE UMA DETERMINADA ALTURA DO SOLO
            if (isJumping)
            {
                rb.AddForce(Vector3.up * -12,ForceMode.Force);
            }
            else 
            {
                rb.AddForce(Vector3.up * -5, ForceMode.Force);
            }

            //ENVIAR DIR POR FIXED UPDATE
            if (!ThrowedByPortal || dir!=Vector3.zero)
            {
                // One fixed step's worth, so e.g. runSpeed 5 moves 0.1 per 0.02 s step.
                rb.MovePosition(rb.position +new Vector3(dir.x,0,dir.z)*Time.fixedDeltaTime);
            }
        }
        
    }
    private void OnTriggerEnter(Collider other)
    {
       
        // Pickup matches the object's name DiamondRepo exactly and happens only while no disk is
        // held.
        if (other.name.Equals("DiskRepo") && !hasDisk)
        {
            aSource.PlayOneShot(takeDiskSound,1.3f);
            other.GetComponent<DiskRepo>().Delay();
            handDisk.gameObject.SetActive(true);
            hasDisk = true;
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Disk"))
        {
            // A disk hit locks control for 1 s, until AllowPlayerController runs.
            stopPlayerController = true;
            SkinAnimator.SetTrigger("Hit");
            runParticle.emissionRate = 0;
            SkinAnimator.SetBool("Walk", false);
            dir = Vector3.zero;
            rb.velocity = Vector3.zero;
            Vector3 hitPoint = collision.contacts[0].point;
            hitPoint.y = transform.position.y;
            // Knockback runs away from the contact at player height. A contact 0.5 in front gives
            // an impulse of 5 backward.
            rb.AddForce((hitPoint - transform.position)*-10,ForceMode.Impulse);
            Invoke("AllowPlayerController",1f);
        }
        if (collision.collider.name.Equals("DiamondFragment"))
        {
            aSource.pitch = 1f;
            aSource.PlayOneShot(winSound, 0.4f);
            int currentLevelActive = PlayerPrefs.GetInt("CurrentLevel");
            GameObject.Find("Camera").GetComponent<AudioSource>().enabled=false;
            // The active scene's name must parse as an integer, or int.Parse throws.
            int sceneName = int.Parse(SceneManager.GetActiveScene().name);
            Debug.Log(sceneName+" > "+ currentLevelActive);
            // Progress only advances when this scene is at or beyond the saved level. Scene 3 with
            // a saved 3 saves 4 and unlocks LEVEL_3, while replaying scene 2 with a saved 4
            // changes nothing. A missing key reads as 0.
            if (sceneName >= currentLevelActive)
            {
                currentLevelActive++;
                PlayerPrefs.SetInt("CurrentLevel", currentLevelActive);
                SteamUserStats.SetAchievement("LEVEL_"+ sceneName);
                SteamUserStats.StoreStats();

            }
            // Returns to the menu 5 s after the goal is touched.
            Invoke("DelayToReturnToMenu", 5f);
        }
        if (collision.collider.name.Equals("BossStar"))
        {
            aSource.pitch = 1f;
            aSource.PlayOneShot(bossStarSound, 1f);         
            int currentLevelActive = PlayerPrefs.GetInt("CurrentLevel");
            GameObject.Find("Camera").GetComponent<AudioSource>().enabled = false;
            int sceneName = int.Parse(SceneManager.GetActiveScene().name);
            Debug.Log(sceneName + " > " + currentLevelActive);
            if (sceneName >= currentLevelActive)
            {
                currentLevelActive++;
                PlayerPrefs.SetInt("CurrentLevel", currentLevelActive);
                // The achievement id here is Level_ followed by the scene number.
                SteamUserStats.SetAchievement("Level_" + sceneName);
                SteamUserStats.StoreStats();
            }
            // Marks the credits as unlocked in PlayerPrefs.
            PlayerPrefs.SetInt("Credits", 1);
            Destroy(collision.transform.gameObject);

            //FINALIZAR FASE
            enabled = false;
            // The body is frozen after the component is disabled, which stops Update and
            // FixedUpdate. The Invoke below still fires, because invoked calls run on disabled
            // behaviours.
            rb.isKinematic = true;
            GameObject.Find("BackgroundWhite").GetComponent<OpenChickenMask>().FadeToWhite();
            Invoke("DelayToReturnToMenu", 5f);
        }
    }
    void DelayToReturnToMenu()
    {
        // Needs an object named Canvas carrying PauseMenu.
        GameObject.Find("Canvas").GetComponent<PauseMenu>().GoToMenu();
    }
    void AllowPlayerController()
    {
        stopPlayerController = false;
    }
    /// <summary>
    /// Runs every physics step while inside a WindZone trigger. With a 0.02 s step, each call adds
    /// 0.04 velocity along the zone's forward while airborne and 0.18 while grounded.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("WindZone"))
        {
            if (isJumping)
            {
                GetComponent<Rigidbody>().AddForce(other.transform.forward*2 * Time.fixedDeltaTime, ForceMode.VelocityChange);
            }
            else
            {
                GetComponent<Rigidbody>().AddForce(other.transform.forward * 9 * Time.fixedDeltaTime, ForceMode.VelocityChange);
            }
        }
    }
}
