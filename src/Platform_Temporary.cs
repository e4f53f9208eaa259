/*
 * Once Activate is called, shakes the platform up and down with growing amplitude for lifeTime
 * seconds, then deactivates the whole object. Reset rearms it.
 */
using UnityEngine;

[System.Serializable]
public class Platform_Temporary : Platform_BaseClass 
{
    // Settings
    public float shakeDisplacement = 2.0f;
    public float lifeTime = 5.0f;

    // Toggles
    private bool triggered = false;
    private float lifeTimer = 0.0f;
    private float shakeDirection = 1.0f;

    public override void Update()
    {
        if (triggered)
        {
            if (lifeTimer < lifeTime)
            {
                lifeTimer += Time.deltaTime;

                //move upwards and downwards continously
                gObject.transform.Translate(
                        gObject.transform.up * shakeDirection * Time.deltaTime * lifeTimer * 0.1f * (shakeDisplacement*shakeDisplacement)
                    );
                // The direction flips every frame, so the platform jitters in place while the step
                // grows with lifeTimer; shakeDisplacement 2 gives a factor of 0.4 × lifeTimer ×
                // deltaTime.
                shakeDirection = -shakeDirection;
            }
            else
            {
                gObject.SetActiveRecursively(false);
            }
        }
    }

    public void Activate()
    {
        triggered = true;
    }

    public void Reset()
    {
        triggered = false;
        lifeTimer = 0.0f;
    }
}
