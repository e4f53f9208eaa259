/*
 * Pushes the RigidbodyController with forceToAdd on every frame while activated is set, and turns
 * itself off at the first collision. The force is added per rendered frame, so the total push
 * depends on frame rate.
 */
using UnityEngine;

public class MaintainMomentum : MonoBehaviour 
{
    private RigidbodyController rigidbodyCtrl = null;

    [HideInInspector]
    public Vector3 forceToAdd = Vector3.zero;
    [HideInInspector]
    public bool activated = false;

	// Use this for initialization
	public void Start () 
    {
        rigidbodyCtrl = GetComponent<RigidbodyController>();
	}
	
	// Update is called once per frame
	public void Update () 
    {
        if (activated && rigidbodyCtrl != null)
        {            
            rigidbodyCtrl.AddForce(forceToAdd);
        }
	}

    public void OnCollisionEnter(Collision other)
    {
        activated = false;
    }
}
