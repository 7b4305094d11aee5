/*
 * Controls the player's car during a race. Awake puts rims 2 and 3 under new pivot objects so they
 * can be steered, lifts the car by groundOffset, applies the saved colours and copies the selected
 * car's upgrade levels. Each Update spins all rims with forward speed and turns and tilts the body
 * from sideways velocity. It also places the skid marks when the skid flags are set, and freezes
 * or restores the Rigidbody as GameController.i.gamePaused changes. A collision whose first
 * contact normal has z below -0.5 ends the run through the GameOver coroutine, which informs the
 * game script half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCarLow : MonoBehaviour {
    public float groundOffset;
    public Renderer body;
    public Renderer body2;
    public Renderer glass;    
    public Transform[] rimsTransform;
    [HideInInspector]
    public Game game;

    private Rigidbody rigidBody;
    private Transform leftAxis;
    private Transform rightAxis;
    private OvertakingCollider overtakingCollider;
    private Transform trailLeftT;
    private Transform trailRightT;
    private Transform trailLeftFrontT;
    private Transform trailRightFrontT;
    private float skydY;
    [HideInInspector]
    public bool showingLeftSkid;
    [HideInInspector]
    public bool showingRightSkid;
    [HideInInspector]
    public bool leftSkidShowed;
    [HideInInspector]
    public bool rightSkidShowed;
    private bool paused;
    private Vector3 storedVelocity;
    [HideInInspector]
    public int acceleration;
    [HideInInspector]
    public int steering;
    [HideInInspector]
    public int braking;
    private AudioSource audioSource;
    public bool gameOver;

    void Awake()
    {
        audioSource = gameObject.AddComponent<AudioSource>();

        // Two empty pivots become the parents of rims 2 and 3. Update can then set their yaw while
        // the rims keep their own spin around x.
        leftAxis = new GameObject().transform;
        rightAxis = new GameObject().transform;

        // Only direct children are scanned, so this runs before rims 2 and 3 are moved under the
        // pivots.
        SetRimsColor();

        leftAxis.parent = this.transform;
        rightAxis.parent = this.transform;

        // The pivots are placed at the rims' current positions before re-parenting, so the rims
        // stay where they were.
        leftAxis.transform.position = rimsTransform[2].position;
        rightAxis.transform.position = rimsTransform[3].position;

        rimsTransform[2].parent = leftAxis;
        rimsTransform[3].parent = rightAxis;       

        // Translate works in local space by default, so the lift follows the car's own up axis.
        this.transform.Translate(Vector3.up * groundOffset);

        rigidBody = GetComponent<Rigidbody>();

        SetMaterials();

        // These four children are looked up by exact name. trailLeftT is read right away, on the
        // next line.
        trailLeftT = this.transform.FindChild("trail_left");
        trailRightT = this.transform.FindChild("trail_right");
        trailLeftFrontT = this.transform.FindChild("trail_left (1)");
        trailRightFrontT = this.transform.FindChild("trail_right (1)");

        // This height, taken at spawn, is used as y for all four skid marks, so they stay at one
        // height while the body tilts.
        skydY = trailLeftT.position.y;
        paused = false;

        // The upgrade levels are copied once, so changes made to the saved car later don't affect
        // this run.
        acceleration = GameController.i.playerCars[GameController.i.carSelected].upgradeSpeed;
        steering = GameController.i.playerCars[GameController.i.carSelected].upgradeHandling;
        braking = GameController.i.playerCars[GameController.i.carSelected].upgradeBraking;
    }

    private void SetRimsColor()
    {
        foreach (Transform childT in this.transform)
        {
            // Any direct child whose lowercase name contains "heel" (matching "wheel" and "Wheel")
            // gets the saved rim colour scaled to 70%, alpha included. Each such child needs a
            // MeshRenderer.
            if (childT.name.ToLower().Contains("heel"))
            {
                Material childMat = childT.gameObject.GetComponent<MeshRenderer>().material;
                childMat.color = GameController.i.playerCars[GameController.i.garageScript.carSelected].colorRims*0.7f;
                childT.gameObject.GetComponent<MeshRenderer>().material = childMat;
            }
        }
    }

    void Start () {
        // The overtake collider is found as a sibling under this car's parent, then moved under
        // this car at its origin so it travels with it.
        overtakingCollider = this.transform.parent.FindChild("overtakeCollider").gameObject.GetComponent<OvertakingCollider>();
        overtakingCollider.transform.parent = this.transform;
        overtakingCollider.transform.localPosition = Vector3.zero;
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        // The hit sound plays on every collision, before any of the early exits below.
        if (GameController.i.sounds)
        {
            audioSource.PlayOneShot(GameController.i.gameScript.carHit1, 1);
        }

        // In mode 3, once timeLeft reaches zero, collisions no longer end the run.
        if(GameController.i.gameMode == 3 && GameController.i.gameScript.timeLeft <=0 )
        {
            return;
        }
        
        if(gameOver)
        {
            return;
        }

        // Touching anything on the "traffic" layer cancels the current overtake, even if the hit
        // isn't fatal.
        if(collision.gameObject.layer == LayerMask.NameToLayer("traffic"))
        {
            overtakingCollider.StopOvertaking();
        }
          
        // Only the first contact decides. A normal mostly along -z ends the run: (0,0,-1) is
        // fatal, while a side scrape with (1,0,0) is not.
        ContactPoint cp = collision.contacts[0];
        if (cp.normal.z < -0.5f)
        {
            GameController.i.gameScript.btnPause.SetActive(false);
            if (GameController.i.sounds)
            {
                audioSource.PlayOneShot(GameController.i.gameScript.carHit2, 1);
            }
            // GameOver sets gameOver at once, so later collisions return early. Drag 2 slows the
            // car during the half-second wait.
            StartCoroutine(GameOver());
            rigidBody.drag = 2;
        }
    }

    void Update () {

        // Skid volume is zeroed every frame and raised only below while a skid is drawn, so it
        // goes quiet as soon as no flag is set.
        GameController.i.gameScript.skidAudio.volume = 0;

        // PauseRB and WakeUpRB run only when the state changes, tracked by paused, so velocity is
        // stored once and restored once.
        if (GameController.i.gamePaused)
        {            
            if (!paused)
            {
                PauseRB();
            }
            return;
        }
        else
        {
            if (paused)
            {
                WakeUpRB();
            }        
        }

        UpdateWheels();
        
        // Yaw is three times the sideways velocity and roll equals it: velocity.x 2 gives 6 and 2
        // degrees. The front pivots turn by five times velocity.x and take their x angle from the
        // parents of rims 0 and 1.
        transform.eulerAngles = new Vector3(0,rigidBody.velocity.x*3,rigidBody.velocity.x);
        rimsTransform[2].parent.eulerAngles = new Vector3(rimsTransform[0].parent.eulerAngles.x, rigidBody.velocity.x * 5, 0);
        rimsTransform[3].parent.eulerAngles = new Vector3(rimsTransform[1].parent.eulerAngles.x, rigidBody.velocity.x * 5, 0);

        // The visuals above keep updating after game over; only the checks below stop.
        if (gameOver)
        {
            return;
        }

        // Moving back past world z -17 returns to the garage.
        if (this.transform.position.z <-17)
        {
            GameController.i.StartGarage();
        }

        // Skids are drawn only above a forward speed of 35. Skids 0 and 2 follow the left trail
        // points, and 1 and 3 follow the right ones.
        if(rigidBody.velocity.z > 35)
        {
            if (showingLeftSkid)
            {
                if (GameController.i.sounds)
                {
                    GameController.i.gameScript.skidAudio.volume = 1f;
                }
                
                GameController.i.gameScript.skids[0].transform.position = new Vector3(trailLeftT.position.x, skydY, trailLeftT.position.z);
                GameController.i.gameScript.skids[2].transform.position = new Vector3(trailLeftFrontT.position.x, skydY, trailLeftFrontT.position.z);
            }
            if (showingRightSkid)
            {
                if (GameController.i.sounds)
                {
                    GameController.i.gameScript.skidAudio.volume = 1f;
                }

                GameController.i.gameScript.skids[1].transform.position = new Vector3(trailRightT.position.x, skydY, trailRightT.position.z);
                GameController.i.gameScript.skids[3].transform.position = new Vector3(trailRightFrontT.position.x, skydY, trailRightFrontT.position.z);
            }
        }
     
        leftSkidShowed = showingLeftSkid;
        rightSkidShowed = showingRightSkid;       
	}

    private void PauseRB()
    {
        paused = true;

        // Sleep stops the body, and the velocity is kept so WakeUpRB can restore it.
        storedVelocity = rigidBody.velocity;
        
        rigidBody.Sleep();
    }

    private void WakeUpRB()
    {
        paused = false;

        rigidBody.WakeUp();
        rigidBody.velocity = storedVelocity;
    }

    private void UpdateWheels()
    {
        for (int i = 0; i < rimsTransform.Length; i++)
        {
            // Rims turn 80 degrees per second for each unit of forward speed, so at velocity.z 10
            // that is 800 degrees a second.
            rimsTransform[i].Rotate(Vector3.right * Time.deltaTime * (rigidBody.velocity.z*80));
        }
    }
        
    /// <summary>
    /// gameOver is set before the wait, so Update and OnCollisionEnter stop gameplay at once; the
    /// game script is told 0.5 s later.
    /// </summary>
    public IEnumerator GameOver()
    {
        gameOver = true;
        yield return new WaitForSeconds(0.5f);
        GameController.i.gameScript.GameOver();
    }

    private void SetMaterials()
    {
        // Glass is scaled by 0.06, almost black. Color times float scales alpha as well.
        body.material.color = GameController.i.playerCars[GameController.i.carSelected].colorBody;
        body2.material.color = GameController.i.playerCars[GameController.i.carSelected].colorBody2;
        glass.material.color = GameController.i.playerCars[GameController.i.carSelected].colorGlass*0.06f;
    }
}
