/*
 * Drives one siege machine, chosen by the catapult, trebuchet, ballista or batteringRam flags,
 * once the HUD reports a battle. Start adds it to the camera's blueTeam list and freezes its child
 * rigidbodies. For machines other than the ram, Start also takes 10 machine points. Update counts
 * the shared time value down. It uses that countdown to fire (turn to a level aim, start the
 * animation, call Launch partway through) and to remove the machine after it is destroyed.
 * FixedUpdate moves the ram to the gate and lowers gateHealth on a timer. Trigger hits lower
 * currentHealth until the machine falls apart.
 */
using UnityEngine;

public class Catapult : MonoBehaviour 
{
    public float currentHealth = 5000;
    public float maxHealth = 5000;
    public Rigidbody rock;
    public BoxCollider bc;

    public float damping = 1;
    public float height = 3;
    /// <summary>
    /// Launch scales its forward force by this distance, which Update recomputes each frame while
    /// firing.
    /// </summary>
    private float distance = Mathf.Infinity;

    private Vector3 targetPoint;

    public GameObject target;
    public GameObject explosion;
    public GameObject range;
    private GameObject theRange;

    /// <summary>
    /// Countdown in seconds shared by all behaviours: lowered in Update and held at 0. It times the
    /// firing animation, the ram's gate strikes and removal after destruction.
    /// </summary>
    public float time;

    /// <summary>
    /// False only while a shot is pending between the start of the animation and the call to
    /// Launch.
    /// </summary>
    private bool launched = true;

    private GameObject cam;
    private Component[] rb;
    private Animator anim;
    private Target targetScript;
    private HUD hudScript;

    public bool catapult;
    public bool trebuchet;
    public bool ballista;
    public bool batteringRam;

    public bool firing;

    public float moveSpeed = 10;
    public float gateHealth = 10;
    private bool gateHealthTake;

    public GameObject hintBox;
    private ArrayScript array;

    void Start ()
    {
        cam = GameObject.Find("Main Camera");
        hudScript = cam.GetComponent<HUD>();
        array = cam.GetComponent<ArrayScript>();
        array.blueTeam.Add(gameObject);
        anim = gameObject.GetComponentInChildren<Animator>();

        if (catapult)
        {
            // Catapults turn -90 and trebuchets 180 degrees about Y at spawn; ballistas and rams
            // keep their placed rotation.
            transform.Rotate(0, -90, 0);
        }
        if (trebuchet)
        {
            transform.Rotate(0, 180, 0);
        }

        bc.enabled = false;
        // Child rigidbodies stay kinematic and without gravity so the model holds together until
        // its health runs out.
        rb = GetComponentsInChildren<Rigidbody>();
        foreach(Rigidbody child in rb)
        {
            child.isKinematic = true;
            child.useGravity = false;
        }

        if (!batteringRam)
        {
            // The same 10 points are added back when the machine is destroyed.
            hudScript.machinePoints -= 10;
            hudScript.UpdateUI();
        }
    }

    void Update () 
    {
        if (hudScript.battle)
        {
            // Runs once per battle, because the parent stays null afterwards.
            if (gameObject.transform.parent != null)
            {
                transform.parent = null;
                hintBox.SetActive(true);
            }

            if (time > 0)
            { time -= Time.deltaTime; }
            else { time = 0; }

            // Clears Launch in the last second of a countdown so the next firing cycle can set it
            // again.
            if (time < 1 && anim.GetBool("Launch"))
            {
                anim.SetBool("Launch", false);
            }

            // After destruction time is set to 25 or 28, so removal happens as it passes 21: about
            // 4 s later for machines and 7 s later for the ram.
            if (time > 20 && time < 21)
            {
                Destroy(gameObject);
            }

            // Runs once, because -5000 falls outside this range. Gravity makes the parts drop, and
            // the machine leaves the blueTeam list.
            if (currentHealth < 1 && currentHealth > -1000)
            {
                //prepare to fall
                foreach (Rigidbody child in rb)
                {
                    child.isKinematic = false;
                    child.useGravity = true;
                    bc.enabled = false;
                }
                if (batteringRam) { time = 28; }
                else { time = 25; }
                currentHealth = -5000;
                array.blueTeam.Remove(gameObject);

                if (batteringRam)
                {
                    Instantiate(explosion, transform.position, Quaternion.Euler(90, 0, 0));
                }
                if (!batteringRam)
                {
                    hudScript.machinePoints += 10;
                }
            }

            // The hit collider, off since Start, is turned on while health is above 1.
            if (currentHealth > 1)
            {
                bc.enabled = true;
            }

            if (target != null && !batteringRam)
            {
                // On the first frame with a target, caches its Target component and spawns the
                // range marker, holding fire.
                if (targetScript == null)
                {
                    firing = false;
                    targetScript = target.GetComponent<Target>();
                    theRange = Instantiate(range, transform.position, Quaternion.identity) as GameObject;
                }

                // Fires once the target is inactive. It locks the target's position as the aim
                // point and removes the marker and hint box.
                if (!targetScript.active)
                {
                    firing = true;
                    targetPoint = target.transform.position;
                    Destroy(theRange);
                    if (hintBox != null) { Destroy(hintBox); }
                }
            }
            else 
            { 
                if (theRange != null)
                {
                    Destroy(theRange);
                }
            }

            if (firing)
            {
                distance = Vector3.Distance(transform.position, targetPoint);

                if (currentHealth > 0)
                {
                    Quaternion rotation = Quaternion.LookRotation(targetPoint - transform.position);
                    // Zeroing x and z and then normalizing leaves a rotation about the vertical
                    // axis only, so the machine turns without tilting.
                    rotation.x = 0;
                    rotation.z = 0;
                    rotation.Normalize();
                    // Turns at most damping degrees per second; with damping 1, a 90 degree turn
                    // takes 90 s.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * damping);

                    //set time
                    if (transform.rotation == rotation && time == 0)
                    {
                        // A cycle starts only when the aim is reached and the previous countdown
                        // has ended: 9 s for a trebuchet, 5 s for a ballista, 6 s for a catapult.
                        if (trebuchet) { time = 9; }
                        if (ballista) { time = 5; }
                        if (catapult) { time = 6; }

                        if (!batteringRam)
                        {
                            anim.SetBool("Launch", true);
                            launched = false;
                        }
                    }

                    if (!launched)
                    {
                        // The shot leaves partway into the animation: about 0.2 s in for a
                        // catapult (6 to 5.8), 1 s for a trebuchet (9 to 8), 0.18 s for a ballista
                        // (5 to 4.82).
                        if (time < 5.8f && catapult)
                        {
                            Launch();
                            launched = true;
                        }
                        if (time < 8 && trebuchet)
                        {
                            Launch();
                            launched = true;
                        }
                        if (time < 4.82f && ballista)
                        {
                            Launch();
                            launched = true;
                        }   
                    }                   
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (batteringRam && hudScript.battle)
        {
            // The ram drives along its own forward, finding the Gate-tagged object again each step
            // while it is more than 4.8 units away.
            distance = Vector3.Distance(transform.position, targetPoint);

            // Stops within 4.8 units of the gate; moveSpeed is in units per second.
            if (distance > 4.8f && currentHealth > 0)
            {
                target = GameObject.FindWithTag("Gate");
                targetPoint = target.transform.position;
                firing = true;
                transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed);
            }
            else
            {              
                // At the gate, each 4 s countdown restarts the strike animation and removes one
                // gateHealth once time drops below 2. With gateHealth 10, the gate opens after
                // about 40 s.
                if (time == 0 && gateHealth > 0)
                {
                    time = 4; 
                    anim.SetBool("Launch", true);
                    gateHealthTake = false;
                }

                if (time < 2 && !gateHealthTake)
                {
                    gateHealth--;
                    gateHealthTake = true;
                }

                // Runs once: gateHealth -1 stops further strikes, and 80000 keeps the ram clear of
                // the destruction check.
                if (gateHealth == 0)
                {
                    target.GetComponentInChildren<Animator>().SetBool("Open", true);
                    hudScript.battleWon();
                    gateHealth = -1;
                    currentHealth = 80000;
                }
            }
        }
    }

    private void Launch()
    {
        // The projectile spawns height units above the machine with the machine's rotation.
        Rigidbody shot = Instantiate(rock, new Vector3(transform.position.x, transform.position.y + height, transform.position.z), transform.rotation) as Rigidbody;

        if (catapult)
        {
            // Forward force grows with distance. A catapult with height 3 at distance 20 gets
            // 20*3*36.5 = 2190 forward, plus 2500 upward.
            shot.AddForce (transform.transform.forward * (distance * (height * 36.5f)));
            shot.AddForce(transform.up * 2500);
        }
        if (trebuchet)
        {
            shot.AddForce(transform.transform.forward * (distance * (height * 10.25f)));
            shot.AddForce(transform.up * 2500);
        }

        if (ballista)
        {
            shot.AddForce(transform.transform.forward * (distance * (height * 3250)));
            shot.AddForce(transform.up * 10000);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Rock")
        {
            currentHealth -= 100;
        }
        if (col.gameObject.tag == "Arrow")
        {
            // The integer Random.Range excludes its upper bound, so an arrow takes 40 to 59.
            currentHealth -= Random.Range(40, 60);
        }
    }
}
