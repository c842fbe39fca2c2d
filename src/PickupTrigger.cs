using UnityEngine;

public class PickupTrigger : MonoBehaviour
{
    /// <summary>
    /// The 'IPickup' the player can collide with. 
    /// </summary>
    public MonoBehaviour    target;

    /// <summary>
    /// Max. distance the pickup can pick up the player diagonally.
    /// </summary>
    public float            distance;

    public PickupTrigger()
    {
        
    }

    public void Awake()
    {
        // This only logs the error. The component stays enabled and Update still runs.
        if (distance == 0 || !(target is IPickup))
        {
            Debug.LogError("Trigger not set up right!", this);
            return;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (Player.main.dead)
        {
            return;
        }
        Vector3 playerPos = Player.main.transform.position;
        Vector3 pickupPos = transform.position;
        float dist = Vector3.Distance(playerPos, pickupPos);
        // Picks up inside distance, every frame the condition holds. Between distance and twice
        // that, a negative explosion force pulls the target toward the player. For example, with
        // distance 2 the pickup happens under 2 and the pull acts from 2 to 4.
        if (dist < distance)
        {
            ((IPickup)target).Pickup();
        }
        else if(dist < distance*2)
        {
            target.rigidbody.AddExplosionForce(-10f, playerPos, distance*2);
        }
    }
}
