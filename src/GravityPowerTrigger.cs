/*
 * Gives the player rotation power while the grounded player stands on top of this object. It takes
 * the power away when the player leaves, unless the world is rotating at that moment. The trigger
 * and collision handlers make the same checks, so either collider kind works.
 */
using UnityEngine;

public class GravityPowerTrigger : WorldObject {

    public void OnCollisionStay(Collision other)
    {
        GameObject player = other.gameObject;
        if(player.CompareTag("Player") && player.GetComponent<PlayerController>().IsGrounded())
        {
            Vector3 playerDirection = (player.transform.position - transform.position).normalized;
            // A dot above 0.9 means the player's centre lies within about 26 degrees of the
            // player's own up axis from this object's centre. Directly on top gives 1.
            if(Vector3.Dot(playerDirection, player.transform.up) > 0.9f)
            {
                worldManager.GivePlayerRotationPower(true);
            }
        }
    }

    public void OnTriggerStay(Collider other)
    {
        GameObject player = other.gameObject;
        if(player.CompareTag("Player") && player.GetComponent<PlayerController>().IsGrounded())
        {
            Vector3 playerDirection = (player.transform.position - transform.position).normalized;
            if(Vector3.Dot(playerDirection, player.transform.up) > 0.9f)
            {
                worldManager.GivePlayerRotationPower(true);
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // Leaving during a rotation keeps the power, because nothing takes it away then.
        if(other.gameObject.CompareTag("Player") && worldManager.WorldIsRotating() == false)
        {
            worldManager.GivePlayerRotationPower(false);
        }
    }

    public void OnCollisionExit(Collision other)
    {
        if(other.gameObject.CompareTag("Player") && worldManager.WorldIsRotating() == false)
        {
            worldManager.GivePlayerRotationPower(false);
        }
    }
}
