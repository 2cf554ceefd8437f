/*
 * Each archer finds "Main Camera", adds itself to HUD influence and to its team's list in
 * ArrayScript, and takes the other team's list as the enemies it picks from. Blue archers head for
 * the nearest "Point" zone and red ones for "WayPoint". During battle, Update leaves the parent
 * group, picks a target, turns, and sets the shooting flag that FixedUpdate reads to decide
 * whether to push the archer forward. A hit or reaching a zone ends the march, and OnDestroy
 * undoes what Start registered.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bow unit. It follows the knight's flow, but instead of melee it walks until its enemy is within
/// range, then stands, turns to it and shoots an arrow every reloadTime seconds.
/// </summary>
public class Archer : MonoBehaviour
{

    /// <summary>
    /// Below 1 the archer dies in the next battle frame, so one arrow of 195 to 204 damage or any
    /// rock is always fatal.
    /// </summary>
    public float currentHealth = 60;
    public float damping = 6;
    public float range = 20;
    public float reloadTime = 2;
    public float height = 2.5f;
    /// <summary>
    /// Set from the current target each battle frame; Shoot scales its forward force by it.
    /// </summary>
    public float distance = Mathf.Infinity;

    public GameObject mytarget;
    public GameObject closest;
    public GameObject hud;
    public GameObject archerDead;
    /// <summary>
    /// The opposing team's list itself, not a copy, so units that join or are destroyed show up
    /// here at once.
    /// </summary>
    private List<GameObject> close;
    public GameObject blood;
    public GameObject bloodSplatter;
    public Rigidbody arrow;
    public Rigidbody rb;
    public BoxCollider bc;
    /// <summary>
    /// Gathered once in Start, so zones made later are never seen.
    /// </summary>
    private GameObject[] wayPoint;
    public bool moveToWayPoint;
    public AudioClip impact;
    public AudioClip impact2;
    public AudioClip impact3;
    /// <summary>
    /// Recomputed every battle frame before FixedUpdate reads it, so the archer stops pushing
    /// forward while it fires.
    /// </summary>
    public bool shooting;
    /// <summary>
    /// Reload countdown; it starts at 0, so the first shot leaves as soon as an enemy comes into
    /// range.
    /// </summary>
    private float time;

    private AudioSource audio;

    private Animator anim;

    private HUD hudScript;
    private ArrayScript array;

    void Start()
    {
        hud = GameObject.Find("Main Camera");
        hudScript = hud.GetComponent<HUD>();
        array = hud.GetComponent<ArrayScript>();
        rb = GetComponent<Rigidbody>();
        bc = GetComponent<BoxCollider>();
        // The collider stays off during placement and is turned back on by Update once the battle
        // starts.
        bc.enabled = false;
        anim = GetComponentInChildren<Animator>();

        // An archer adds 1 influence; OnDestroy removes the same amount.
        if (gameObject.tag == "RedTeam")
        {
            hudScript.redTeamInfluence += 1;
            wayPoint = GameObject.FindGameObjectsWithTag("WayPoint");
            array.redTeam.Add(gameObject);
            close = array.blueTeam;
        }
        else
        {
            hudScript.blueTeamInfluence += 1;
            hudScript.archerInfluence += 1;
            wayPoint = GameObject.FindGameObjectsWithTag("Point");
            array.blueTeam.Add(gameObject);
            close = array.redTeam;
        }

        // With no zone of the right tag, as in free mode, the archer goes straight for enemies.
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
    /// Stays a no-op while moveToWayPoint is true. Destroyed entries are skipped, and squared
    /// distances are compared to avoid square roots. With an empty list, closest stays null and
    /// Update tries again next frame.
    /// </summary>
    void FindClosestPlayer()
    {
        float distanceToClosestPlayer = Mathf.Infinity;

        foreach (GameObject go in close)
        {
            if (go != null && !moveToWayPoint)
            {
                float squaredDistanceToPlayer = (go.transform.position - transform.position).sqrMagnitude;
                if (squaredDistanceToPlayer < distanceToClosestPlayer)
                {
                    closest = go;
                    distanceToClosestPlayer = squaredDistanceToPlayer;
                    mytarget = closest;
                }
            }
        }
    }

    void FindWayPoint()
    {
        float distanceToClosestPoint = Mathf.Infinity;

        foreach (GameObject go in wayPoint)
        {
            float squaredDistanceToPoint = (go.transform.position - transform.position).sqrMagnitude;
            if (squaredDistanceToPoint < distanceToClosestPoint)
            {
                distanceToClosestPoint = squaredDistanceToPoint;
                mytarget = go;
            }
        }
    }

    void Update()
    {
        if (hudScript.battle)
        {
            if (!bc.enabled)
            {
                bc.enabled = true;
            }
            // Detaches from the group marker so the group no longer carries it.
            if (gameObject.transform.parent != null)
            {
                gameObject.transform.parent = null;
            }
            // A new search runs only while no enemy is held and the march is over.
            if (closest == null && !moveToWayPoint)
            {
                FindClosestPlayer();
            }
            shooting = false;
            if (mytarget != null)
            {
                Vector3 direction = mytarget.transform.position - transform.position;
                Quaternion rotation = Quaternion.LookRotation(direction);
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
                distance = direction.magnitude;

                // Only an enemy, never a waypoint, is shot at, once it is within range.
                shooting = mytarget == closest && distance < range;
                // Shooting requires the target to be the enemy, not a zone, and distance under 20;
                // the walk animation plays otherwise.
                anim.SetBool("Walking", !shooting);
                if (shooting)
                {
                    rb.velocity = Vector3.zero;
                    // With reloadTime 2 the archer fires, then counts 2 s of deltaTime down before
                    // the next shot.
                    if (time > 0)
                    { time -= Time.deltaTime; }
                    else
                    {
                        time = reloadTime;
                        Shoot(rotation);
                    }
                }
            }
            if (currentHealth < 1)
            {
                Instantiate(bloodSplatter, new Vector3(transform.position.x, transform.position.y + .1f, transform.position.z), transform.rotation);
                Instantiate(archerDead, transform.position, transform.rotation);
                Destroy(gameObject);
            }
        }
    }

    void FixedUpdate()
    {
        // The same force of 2 per physics step as the knight, only while walking.
        if (hudScript.battle && mytarget != null && !shooting)
        {
            rb.AddForce(transform.forward * 2);
        }
    }

    /// <summary>
    /// As Catapult.Launch: the forward force grows with distance and the upward force is fixed, so
    /// with an arrow mass of 0.1 the arrow is 0.8 s in the air and comes down on the target.
    /// </summary>
    private void Shoot(Quaternion rotation)
    {
        // Dropping these two components keeps only the turn about the vertical axis, so the arrow
        // leaves flat whatever the height difference.
        rotation.x = 0;
        rotation.z = 0;
        Rigidbody shot = Instantiate(arrow, new Vector3(transform.position.x, transform.position.y + height, transform.position.z), rotation) as Rigidbody;
        // The forward force is distance × 6.25 at height 2.5, so an enemy 16 away gets a push of
        // 100.
        shot.AddForce(shot.transform.forward * (distance * (height * 2.5f)));
        shot.AddForce(Vector3.up * 10);
    }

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
            hudScript.archerInfluence -= 1;
            array.blueTeam.Remove(gameObject);
        }
    }

    /// <summary>
    /// Spawns blood and plays a sound on 3 of the 50 values 0 to 49. It also ends a march, so the
    /// wounded archer turns on the nearest enemy.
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
            // The search is deferred but runs after moveToWayPoint is cleared, so
            // FindClosestPlayer no longer skips every enemy.
            Invoke("FindClosestPlayer", 0f);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Arrow")
        {
            // As for the knight, 195 to 204 damage: one arrow kills.
            currentHealth -= Random.Range(195, 205);
            Instantiate(blood, transform.position, transform.rotation);
            if (moveToWayPoint)
            {
                moveToWayPoint = false;
                mytarget = null;
                Invoke("FindClosestPlayer", 0f);
            }
        }
        // Health is set to 0 rather than reduced, and the death itself happens in the next battle
        // Update.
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
        // Either zone tag ends the march for both teams, once the archer enters its trigger.
        if ((col.gameObject.tag == "WayPoint" || col.gameObject.tag == "Point") && moveToWayPoint)
        {
            moveToWayPoint = false;
            mytarget = null;
            Invoke("FindClosestPlayer", 0f);
        }
    }
}
