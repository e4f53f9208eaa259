using UnityEngine;

/// <summary>
/// Moves a platform back and forth between its start position and start plus moveDisplacement, over
/// travelTime seconds each way.
/// </summary>
[System.Serializable]
public class Platform_Moving : Platform_BaseClass 
{
    // Settings
    public float travelTime = 2.0f;
    public Vector3 moveDisplacement = Vector3.zero;
    public bool moveOnce = false; // One way platforms only

    // Triggers
    private Vector3 initialPosition = Vector3.zero;
    private Vector3 finalPosition = Vector3.zero;
    private float timer = 0.0f;

    public override void Initialize(GameObject obj)
    {
        // Initialize the game object
        gObject = obj;

        Vector3 currentPosition = gObject.transform.position;

        initialPosition = currentPosition; // Get Current Position
        // Displacement is added in world space.
        finalPosition = currentPosition + moveDisplacement;
    }

    /// <summary>
    /// Determines the movement direction of the platform
    /// </summary>
    /// <returns></returns>
    public Vector3 MovementDirection()
    {
        // Returns a point one unit ahead of the platform toward the current end, not a bare
        // direction.
        return gObject.transform.position + (finalPosition - initialPosition).normalized;
    }

    public override void Update()
    {
        // Translate Platform from initial to final position
        timer += Time.deltaTime;

        if (timer < travelTime)
        {
            gObject.transform.position = Vector3.Lerp(initialPosition, finalPosition, timer / travelTime);
        }
        else
        {
            if (moveOnce)
            {
                // A one-way platform is placed on its end and stops there.
                gObject.transform.position = finalPosition;
                isEnabled = false; //Disable Movement
            }
            else
            {
                // Swap Final and Initial Positions
                timer = 0.0f;
                // Swapping the ends makes the next lerp run back toward the start.
                Vector3 temp = finalPosition;
                finalPosition = initialPosition;
                initialPosition = temp;

                EventSystem.Instance.PostEvent(new EventRequestData("ON_PLATFORM_CHANGE_DIRECTION", null, gObject, 0.0f));
            }
        }
    }

    // Debug
    public void Debug()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(initialPosition, 0.5f);
        Gizmos.DrawWireSphere(finalPosition, 0.5f);
    }
}
