/*
 * Volume that kills the player, and can also destroy objects tagged Box, when they touch it
 * through a trigger or a collision. With directional set, only entities whose centre lies within
 * about 41 degrees of this object's up axis are affected.
 */
using UnityEngine;

public class KillVolumeTriggerEvent : WorldObject 
{
	public bool directional = false;
	public bool effectOnlyPlayer = true;

    public void Invoke(GameObject entity)
    {
        if(directional == false || (directional == true && Vector3.Dot((entity.transform.position - transform.position).normalized, transform.up) > 0.75f))
        {
            if(effectOnlyPlayer == false && entity.CompareTag("Box"))
            {
                Destroy(entity);
			    // References are refreshed after the box is destroyed.
			    worldManager.ResetReferences();
            }
            if(entity.CompareTag("Player"))
            {
                KillPlayer();
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        Invoke(other.gameObject);
    }
    public void OnCollisionEnter(Collision other)
    {
        Invoke(other.gameObject);
    }

    public void KillPlayer()
    {
        // Kills the player held by gameManager, not the entity passed to Invoke.
        gameManager.GetPlayer().GetComponent<PlayerController>().Kill();
    }
}
