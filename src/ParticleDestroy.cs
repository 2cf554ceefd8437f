using UnityEngine;

// this script destroys its game object if it does not have any alive particles left in its particle system.
    
public class ParticleDestroy : MonoBehaviour 
{
    /// <summary>
    /// The system is searched in children too. If none exists, the object is never destroyed here.
    /// </summary>
    ParticleSystem ps;
    
    // Use this for initialization
    public void Start () {
        
        // get the game object's particle system
        ps = GetComponentInChildren<ParticleSystem>();
        
    }
    
    // Update is called once per frame
    public void Update () {
        
        // if the particle system exists, and it does not have any alive particles remaining, destroy the game object
        if(ps && !ps.IsAlive())
        {
            
            Destroy(gameObject);
            
        }
        
    }
}
