/*
 * Base for platform behaviours: empty virtual hooks that Platform calls, the isEnabled switch, and
 * the platform GameObject stored by Initialize.
 */
using UnityEngine;

public class Platform_BaseClass
{
    public bool isEnabled;
    protected GameObject gObject; // GameObject of Platform

    // Initiatialize
    public virtual void Initialize() { }

    // Update
    public virtual void Update() { }

    public virtual void LateUpdate() { }

    // Collision
    public virtual void OnCollisionEnter() { }

    public virtual void Initialize(GameObject obj)
    {
        gObject = obj;
    }
}
