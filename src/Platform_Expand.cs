/*
 * Expands the platform when a player collision arrives while it is Idle. It grows from its
 * starting scale to scaleFactor times that scale over scaleTime, holds for expandedDuration,
 * shrinks back over scaleTime and returns to Idle, ready again. The shared timer is reset at each
 * phase change.
 */
using UnityEngine;

[System.Serializable]
public class Platform_Expand : Platform_BaseClass {

    private enum ExpandPlatformState {
        Idle,
        Expanding,
        Paused,
        Shrinking,
    };

    private float timer;
    private ExpandPlatformState platformState = ExpandPlatformState.Idle;


    // Settings
    public float scaleFactor = 2.0f;
    public float scaleTime = 1.0f;
    public float expandedDuration = 6.0f;

    // Triggers
    private Vector3 originalScale = Vector3.zero;
    private Vector3 desiredScale = Vector3.zero;

    public override void Initialize(GameObject obj) {
        // Initialize the game object
        gObject = obj;

        originalScale = gObject.transform.localScale;
        // Example: a starting scale of (2,1,1) with scaleFactor 2 gives a desired scale of
        // (4,2,2).
        desiredScale = originalScale * scaleFactor;
    }

    public override void Update() {

        // The timer stays frozen in Idle, so a new cycle always starts from zero.
        if (platformState != ExpandPlatformState.Idle)
        {
            timer += Time.deltaTime;
        }

        switch (platformState)
        {
            case ExpandPlatformState.Expanding:
            {
                // Lerp clamps its fraction, so the frame that overshoots scaleTime still lands
                // exactly on the expanded scale.
                gObject.transform.localScale = Vector3.Lerp(originalScale,desiredScale, timer/scaleTime); 
                if (timer >= scaleTime)
                {
                    platformState = ExpandPlatformState.Paused;
                    OnPause();
                }
            }
            break;

            case ExpandPlatformState.Paused:
            {
                // Timed from the end of growth; with the defaults a full cycle takes 1 + 6 + 1 = 8
                // seconds.
                if (timer >= expandedDuration)
                {
                    platformState = ExpandPlatformState.Shrinking;	
                    OnShrink();					
                }
            }
            break;

            case ExpandPlatformState.Shrinking:
            {
                gObject.transform.localScale = Vector3.Lerp(desiredScale,originalScale, timer/scaleTime); 

                if (timer >= scaleTime)
                {
                    platformState = ExpandPlatformState.Idle;
                }
            }
            break;

        }
    }

    public override void OnCollisionEnter()
    {
        // Collisions during Expanding, Paused or Shrinking are ignored.
        if (platformState == ExpandPlatformState.Idle)
        {
            platformState = ExpandPlatformState.Expanding;
            OnExpand();
        }
    }

    public void OnExpand()
    {
        timer = 0.0f;
    }
    
    public void OnPause()
    {
        timer = 0.0f;
    }

    public void OnShrink()
    {
        timer = 0.0f;
    }

    public void Debug(GameObject tempObj)
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(tempObj.transform.position,tempObj.transform.lossyScale*scaleFactor);
    }
}
