/*
 * Controls one mounted unit. On start it joins its team's list in the ArrayScript on the main
 * camera and adds 2 influence to its team on the HUD, and it undoes both when destroyed. While the
 * HUD reports a battle, it aims at the nearest waypoint or, once out of waypoint mode, at the
 * nearest unit in the opposing list. Update steers and fights, and FixedUpdate pushes the
 * rigidbody forward. Getting hit, or reaching a waypoint, ends waypoint mode so the next search
 * picks an enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorseMan : MonoBehaviour
{

    public float currentHealth = 80;
    public float maxHealth = 80;
    /// <summary>
    /// Slerp rate for turning: each frame it moves 2 × deltaTime of the way toward the target
    /// heading.
    /// </summary>
    private float damping = 2;
    public float distance2 = Mathf.Infinity;
    private float distance = Mathf.Infinity;

    public GameObject mytarget;
    public GameObject closest;
    public GameObject hud;
    public GameObject horsemanDead;
    public float dead;
    /// <summary>
    /// The opposing team's list from ArrayScript, held by reference, so units that join or are
    /// removed there show up in searches.
    /// </summary>
    private List<GameObject> close;
    public GameObject blood;
    public GameObject bloodSplatter;
    public Rigidbody rb;
    public BoxCollider bc;
    public BoxCollider cc;
    /// <summary>
    /// Red units collect objects tagged "WayPoint" and blue units collect "Point"; each is gathered
    /// once, in Start.
    /// </summary>
    private GameObject[] wayPoint;
    public bool moveToWayPoint;
    public bool fight;
    /// <summary>
    /// Battle timer that cycles from 0 to 4 seconds and controls when the unit may turn.
    /// </summary>
    private float count;
    public AudioClip horse;
    private AudioSource audio;

    private Animator anim;

    private Knight knightScript;
    private Archer archerScript;
    private HorseMan horseScript;
    private HUD hudScript;
    private Catapult catapultScript;
    private ArrayScript array;

    void Awake()
    {

    }



    // Use this for initialization
    void Start()
    {
        hud = GameObject.Find("Main Camera");
        hudScript = hud.GetComponent<HUD>();
        array = hud.GetComponent<ArrayScript>();
        rb = GetComponent<Rigidbody>();
        anim = GetComponentInChildren<Animator>();
        // Both colliders stay off until the battle begins; Update turns them on the first time it
        // sees hudScript.battle.
        bc.enabled = false;
        cc.enabled = false;


        // Any tag other than "RedTeam" counts as blue.
        if (gameObject.tag == "RedTeam")
        {
            hudScript.redTeamInfluence += 2;
            wayPoint = GameObject.FindGameObjectsWithTag("WayPoint");
            array.redTeam.Add(gameObject);
            close = array.blueTeam;
        }
        else
        {
            hudScript.blueTeamInfluence += 2;
            hudScript.horsemanInfluence += 2;
            wayPoint = GameObject.FindGameObjectsWithTag("Point");
            array.blueTeam.Add(gameObject);
            close = array.redTeam;
        }

        // With no waypoints in the scene the unit goes straight to hunting enemies.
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
    /// Scans the opposing list for the nearest unit, comparing squared distances so no square root
    /// is needed (enemies 3 and 4 away give 9 and 16, so the first wins). It sets both closest and
    /// mytarget. In waypoint mode, or with an empty list, it picks nothing and returns the previous
    /// closest.
    /// </summary>
    GameObject FindClosestPlayer()
    {

        float distanceToClosestPlayer = Mathf.Infinity;
        Vector3 currentPosition = transform.position;

        foreach (GameObject go in close)
        {
            // Unity's equality treats destroyed objects as null, so units killed since the last
            // search are skipped.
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
    /// Sets mytarget to the nearest waypoint by squared distance; callers read the result from
    /// mytarget.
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
            count += Time.deltaTime;
            // closest reads as null once its object is destroyed, which starts a new search and
            // ends the fight state.
            if (closest == null && !moveToWayPoint)
            {
                // The search is called by name through Invoke, so renaming FindClosestPlayer
                // breaks this call without a compile error.
                Invoke("FindClosestPlayer", 0f);
                fight = false;
            }
            if (!bc.enabled)
            {
                bc.enabled = true;
                cc.enabled = true;
            }
            // Detaching from any parent lets the physics-driven body move on its own in world
            // space.
            if (gameObject.transform.parent != null)
            {
                gameObject.transform.parent = null;
            }
            if (!anim.GetBool("Walking"))
            {
                anim.SetBool("Walking", true);
            }

            if (mytarget != null)
            {

                // count is reset above 4 and turning happens only above 2. At count 1.0 the horse
                // runs straight; at 2.5 it steers. So it charges about 2 seconds, then turns about
                // 2 seconds.
                if (count > 4)
                {
                    count = 0;
                }
                if (count > 2)
                {
                    Quaternion rotation = Quaternion.LookRotation(mytarget.transform.position - transform.position);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
                }
                // Damage is dealt every frame while fighting, so the total depends on frame rate.
                // Random.Range(0, 5) with ints gives 0 to 4, and a roll of 1 out of 0–19 (a 5%
                // chance) also calls the target's Blood.
                if (fight)
                {
                    if (mytarget.GetComponent<Knight>() != null)
                    {
                        if (knightScript == null)
                        {
                            knightScript = mytarget.GetComponent<Knight>();
                        }
                        knightScript.currentHealth -= Random.Range(0, 5);

                        if (Random.Range(0, 20) == 1)
                        {
                            knightScript.Blood();
                        }
                    }
                    if (mytarget.GetComponent<Archer>() != null)
                    {
                        if (archerScript == null)
                        {
                            archerScript = mytarget.GetComponent<Archer>();
                        }
                        archerScript.currentHealth -= Random.Range(0, 5);

                        if (Random.Range(0, 20) == 1)
                        {
                            archerScript.Blood();
                        }
                    }
                    if (mytarget.GetComponent<HorseMan>() != null)
                    {
                        if (horseScript == null)
                        {
                            horseScript = mytarget.GetComponent<HorseMan>();
                        }
                        horseScript.currentHealth -= Random.Range(0, 5);

                        if (Random.Range(0, 20) == 1)
                        {
                            horseScript.Blood();
                        }
                    }
                    // Stops the walking animation while melee damage is being dealt.
                    anim.SetBool("Walking", false);
                }
                // A catapult target loses a fixed 1 health per frame instead of a random amount.
                if (fight)
                {
                    if (mytarget.GetComponent<Catapult>() != null)
                    {
                        if (catapultScript == null)
                        {
                            catapultScript = mytarget.GetComponent<Catapult>();
                        }
                        catapultScript.currentHealth--;
                    }
                    anim.SetBool("Walking", false);
                }

            }
            // Health is a float, so any value under 1, such as 0.5, counts as dead. The splatter
            // is raised 0.1 so it sits above the ground. Destroy then runs OnDestroy.
            if (currentHealth < 1)
            {
                Instantiate(bloodSplatter, new Vector3(transform.position.x, transform.position.y + .1f, transform.position.z), transform.rotation);
                Instantiate(horsemanDead, transform.position, transform.rotation);
                Destroy(gameObject);
            }
        }
    }


    void FixedUpdate()
    {
        if (hudScript.battle && mytarget != null)
        {
            // Adds 400 forward force every physics step while a target exists; no speed limit is
            // applied here.
            rb.AddForce(transform.forward * 400);

        }
    }

    /// <summary>
    /// Must reverse exactly what Start added (2 influence, list entry), or the HUD totals drift.
    /// </summary>
    void OnDestroy()
    {
        if (gameObject.tag == "RedTeam")
        {
            hudScript.redTeamInfluence -= 2;
            array.redTeam.Remove(gameObject);
        }
        else
        {
            hudScript.blueTeamInfluence -= 2;
            hudScript.horsemanInfluence -= 2;
            array.blueTeam.Remove(gameObject);
        }
    }

    /// <summary>
    /// Called by attacking units. Range(0, 50) gives 0–49, so the horse sound plays on 1, a 2%
    /// chance. A hit also pulls the unit out of waypoint mode to fight.
    /// </summary>
    public void Blood()
    {
        Instantiate(blood, transform.position, transform.rotation);
        int randomVari = Random.Range(0, 50);
        if (randomVari == 1)
            audio.PlayOneShot(horse, 1);
        if (moveToWayPoint)
        {
            moveToWayPoint = false;
            mytarget = null;
            Invoke("FindClosestPlayer", 0f);
        }
    }

    /// <summary>
    /// An arrow removes 195 to 204 health, which is more than the 80 maximum, so a single arrow
    /// kills. A rock sets health straight to 0.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Arrow")
        {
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

    /// <summary>
    /// Trigger contacts cover rocks, waypoints and the current target.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Rock")
        {


            currentHealth = 0;
            Instantiate(blood, transform.position, transform.rotation);
        }
        if (col.gameObject.tag == "WayPoint" || col.gameObject.tag == "Point")
        {
            if (moveToWayPoint)
            {
                moveToWayPoint = false;
                mytarget = null;
                Invoke("FindClosestPlayer", 0f);
            }

        }
        // The waypoint branch clears mytarget first, so reaching a waypoint does not itself set
        // fight.
        if (col.gameObject == mytarget)
        {
            fight = true;
        }
    }
}
