/*
 * Controls one foot knight. On start it registers in its team's ArrayScript list and adds 1
 * influence (blue knights also add 1 knightInfluence), and it reverses both on destroy. During
 * battle it heads for the nearest waypoint or enemy, turns toward mytarget every frame and pushes
 * its rigidbody gently forward. Touching the target's trigger sets fight, which deals random
 * per-frame damage. At a waypoint, red knights switch to an object named "Battering Ram" and blue
 * knights switch to hunting enemies.
 */
using UnityEngine;
using System.Collections.Generic;

public class Knight : MonoBehaviour
{

    public float currentHealth = 100;
    public float maxHealth = 100;
    /// <summary>
    /// Slerp rate for turning; at 6 the knight turns three times as fast as a horseman and turns
    /// every frame.
    /// </summary>
    public float damping = 6;
    public float distance = Mathf.Infinity;

    public GameObject mytarget;
    public GameObject closest;
    public GameObject hud;
    public GameObject knightDead;
    public float dead;
    private List<GameObject> close;
    public GameObject blood;
    public GameObject bloodSplatter;
    public Rigidbody rb;
    public BoxCollider bc;
    private GameObject[] wayPoint;
    public bool moveToWayPoint;
    public AudioClip impact;
    public AudioClip impact2;
    public AudioClip impact3;
    public bool fight;

    private AudioSource audio;

    private Animator anim;

    private Knight knightScript;
    private Archer archerScript;
    private HorseMan horseScript;
    private Catapult catapultScript;
    private SiegeTower siegeScript;
    private HUD hudScript;
    private ArrayScript array;

    // Use this for initialization
    void Start()
    {
        hud = GameObject.Find("Main Camera");
        hudScript = hud.GetComponent<HUD>();
        array = hud.GetComponent<ArrayScript>();
        rb = GetComponent<Rigidbody>();
        // The knight takes its BoxCollider from its own object, unlike HorseMan, whose colliders
        // are assigned in the inspector.
        bc = GetComponent<BoxCollider>();
        bc.enabled = false;
        anim = GetComponentInChildren<Animator>();

        if (gameObject.tag == "RedTeam")
        {
            // Each knight is worth 1 influence, half a horseman's 2.
            hudScript.redTeamInfluence += 1;
            wayPoint = GameObject.FindGameObjectsWithTag("WayPoint");
            array.redTeam.Add(gameObject);
            close = array.blueTeam;
        }
        else
        {
            hudScript.blueTeamInfluence += 1;
            hudScript.knightInfluence += 1;
            wayPoint = GameObject.FindGameObjectsWithTag("Point");
            array.blueTeam.Add(gameObject);
            close = array.redTeam;
        }

        if (wayPoint.Length == 0)
        {
            moveToWayPoint = false;
        }

        if (moveToWayPoint)
        {
            FindWayPoint();

        }
        audio = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Same nearest-enemy search as the horseman's, by squared distance. It does nothing in
    /// waypoint mode, so a red knight's ram target is not overwritten by the repeating call.
    /// </summary>
    GameObject FindClosestPlayer()
    {

        float distanceToClosestPlayer = Mathf.Infinity;
        Vector3 currentPosition = transform.position;

        foreach (GameObject go in close)
        {
            if (go != transform.gameObject && go != null)
            {
                if (go != transform.gameObject && !moveToWayPoint)
                {
                    Vector3 directionToPlayer = go.transform.position - currentPosition;
                    float squaredDistanceToPlayer = directionToPlayer.sqrMagnitude;
                    if (squaredDistanceToPlayer < distanceToClosestPlayer)
                    {
                        closest = go;
                        distanceToClosestPlayer = squaredDistanceToPlayer;
                        mytarget = closest;
                    }
                }

            }
        }
        return closest;
    }


    /// <summary>
    /// Sets mytarget to the nearest waypoint; the returned value is the closest field.
    /// </summary>
    GameObject FindWayPoint()
    {

        float distanceToClosestPlayer = Mathf.Infinity;
        Vector3 currentPosition = transform.position;

        foreach (GameObject go in wayPoint)
        {
            if (go != transform.gameObject && go != null)
            {

                Vector3 directionToPlayer = go.transform.position - currentPosition;
                float squaredDistanceToPlayer = directionToPlayer.sqrMagnitude;
                if (squaredDistanceToPlayer < distanceToClosestPlayer)
                {
                    distanceToClosestPlayer = squaredDistanceToPlayer;
                    mytarget = go;

                }
            }
        }
        return closest;

    }
    void Update()
    {
        if (hudScript.battle)
        {
            if (!bc.enabled)
            {
                bc.enabled = true;
            }
            if (gameObject.transform.parent != null)
            {
                gameObject.transform.parent = null;
            }
            if (closest == null && !moveToWayPoint)
            {

                // Starts repeated searches by name: one now, then one every 5 seconds, which keeps
                // switching the knight to whichever enemy is nearest. The call repeats on each
                // frame that closest is null.
                InvokeRepeating("FindClosestPlayer", 0f, 5);
                fight = false;
            }
            if (mytarget != null)
            {

                if (fight)
                {

                    if (mytarget.GetComponent<Knight>() != null)
                    {
                        // The cached component is fetched again whenever mytarget has changed, so
                        // damage goes to the current target.
                        if (knightScript == null || knightScript.gameObject != mytarget)
                        {
                            knightScript = mytarget.GetComponent<Knight>();
                        }
                        // Knights deal 0 to 2 damage per frame (the int upper bound is exclusive)
                        // and trigger Blood on a 1-in-20 roll.
                        knightScript.currentHealth -= Random.Range(0, 3);

                        if (Random.Range(0, 20) == 1)
                        {
                            knightScript.Blood();
                        }
                    }

                    if (mytarget.GetComponent<Archer>() != null)
                    {
                        if (archerScript == null || archerScript.gameObject != mytarget)
                        {
                            archerScript = mytarget.GetComponent<Archer>();
                        }
                        archerScript.currentHealth -= Random.Range(0, 3);

                        if (Random.Range(0, 20) == 1)
                        {
                            archerScript.Blood();
                        }
                    }
                    if (mytarget.GetComponent<HorseMan>() != null)
                    {
                        if (horseScript == null || horseScript.gameObject != mytarget)
                        {
                            horseScript = mytarget.GetComponent<HorseMan>();
                        }
                        horseScript.currentHealth -= Random.Range(0, 3);

                        if (Random.Range(0, 20) == 1)
                        {
                            horseScript.Blood();
                        }
                    }
                    if (anim.GetBool("Walking"))
                    {
                        anim.SetBool("Walking", false);
                    }

                }
                // Turns toward the target every frame at 6 × deltaTime, whether or not it is
                // fighting.
                Quaternion rotation = Quaternion.LookRotation(mytarget.transform.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);

                // The walking animation resumes whenever it is not fighting.
                if (!fight && !anim.GetBool("Walking"))
                {
                    anim.SetBool("Walking", true);
                }
                if (fight)
                {
                    if (mytarget.GetComponent<Catapult>() != null)
                    {
                        if (catapultScript == null || catapultScript.gameObject != mytarget)
                        {
                            catapultScript = mytarget.GetComponent<Catapult>();
                        }
                        // A catapult loses 1 health per frame, and walking is turned off while it
                        // is attacked.
                        catapultScript.currentHealth--;
                        if (anim.GetBool("Walking"))
                        {
                            anim.SetBool("Walking", false);
                        }
                    }
                }

            }
            // A health below 1 kills the knight: it spawns a splatter 0.1 above the ground and a
            // corpse, then OnDestroy deregisters it.
            if (currentHealth < 1)
            {
                Instantiate(bloodSplatter, new Vector3(transform.position.x, transform.position.y + .1f, transform.position.z), transform.rotation);
                Instantiate(knightDead, transform.position, transform.rotation);
                Destroy(gameObject);
            }
        }

    }

    void FixedUpdate()
    {
        if (hudScript.battle && mytarget != null)
        {
            // A force of only 2 per physics step, far less than a horseman's 400.
            rb.AddForce(transform.forward * 2);

        }
    }


    /// <summary>
    /// Must match Start: 1 influence, plus 1 knightInfluence for blue.
    /// </summary>
    void OnDestroy()
    {
        if (gameObject.tag == "RedTeam")
        {
            hudScript.redTeamInfluence -= 1;
            array.redTeam.Remove(gameObject);
        }
        else
        {
            hudScript.blueTeamInfluence -= 1;
            hudScript.knightInfluence -= 1;
            array.blueTeam.Remove(gameObject);
        }
    }

    /// <summary>
    /// Range(0, 50) gives 0–49. Values 1, 2 and 3 each play a different impact clip, so a sound
    /// plays 3 times in 50. A hit ends waypoint mode.
    /// </summary>
    public void Blood()
    {

        Instantiate(blood, transform.position, transform.rotation);
        int randomVari = Random.Range(0, 50);
        if (randomVari == 1)
            audio.PlayOneShot(impact, 1);
        if (randomVari == 2)
            audio.PlayOneShot(impact2, 1);
        if (randomVari == 3)
            audio.PlayOneShot(impact3, 1);
        if (moveToWayPoint)
        {
            moveToWayPoint = false;
            mytarget = null;
            Invoke("FindClosestPlayer", 0f);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Arrow")
        {
            // 195 to 204 damage from one arrow is more than the knight's 100 maximum.
            currentHealth -= Random.Range(195, 205);
            Instantiate(blood, transform.position, transform.rotation);
            if (moveToWayPoint)
            {
                moveToWayPoint = false;
                mytarget = null;
                Invoke("FindClosestPlayer", 0f);
            }

        }
        if (col.gameObject.tag == "Rock")
        {
            currentHealth = 0;
            Instantiate(blood, transform.position, transform.rotation);
        }

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Rock")
        {


            currentHealth = 0;
            Instantiate(blood, transform.position, transform.rotation);
        }
        if (col.gameObject.tag == "WayPoint" || col.gameObject.tag == "Point")
        {
            // A blue knight at a waypoint starts hunting enemies.
            if (gameObject.tag == "BlueTeam" && moveToWayPoint)
            {
                moveToWayPoint = false;
                mytarget = null;
                Invoke("FindClosestPlayer", 0f);
            }
            if (gameObject.tag == "RedTeam" && moveToWayPoint)
            {
                // A red knight stays in waypoint mode and heads for the object named "Battering
                // Ram". If no object has that name, mytarget becomes null and the knight stops
                // being pushed.
                mytarget = GameObject.Find("Battering Ram");
            }
        }
        if (col.gameObject == mytarget)
        {
            fight = true;
        }
    }
}
