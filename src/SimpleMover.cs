/*
 * Moves its GameObject toward a target in one of two ways: it either blends from a start position
 * to desiredPosition over moveTime seconds, or it adds a velocity that shrinks each frame. Move
 * records the start position and raises the move flag, and Update advances the motion each frame
 * while the flag is set. OnFinishMove notifies the listeners, posts an optional named event,
 * clears the flag and can remove the component. useLocalPosition picks local or world space for
 * reading the start and for writing each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleMover : MonoBehaviour
{
    public enum MoveType
    {
        Translate,
        Velocity,
    }

    public string onFinishMoveEvent;
    
    public bool move;
    public MoveType moveType;
    public bool useLocalPosition;
    public bool destroyOnFinish;
 
    //translate    
    float timer;
    Vector3 initialPosition = Vector3.zero;
    public Vector3 desiredPosition = Vector3.zero;
    
    //velocity
    public Vector3 velocity = Vector3.zero;
    public float fricton = 0.9f;
    
    public float moveTime = 1.0f;

    List<GameObject> listeners = new List<GameObject>();

    /// <summary>
    /// A mover with move already set captures its start position here.
    /// </summary>
    public void Start() 
    {
        if (move)
            Move();
    }

    public void Update()
    {
        if (move)
        {
            switch (moveType)
            {
                case MoveType.Translate:
                    timer += Time.deltaTime;

                    // timer / moveTime runs from 0 toward 1. With moveTime 2 and timer 0.5, the
                    // object sits a quarter of the way along.
                    if (timer < moveTime)
                    {
                        if (useLocalPosition)
                            transform.localPosition = Vector3.Lerp(initialPosition, desiredPosition, timer / moveTime);
                        else
                            transform.position = Vector3.Lerp(initialPosition, desiredPosition, timer / moveTime);
                    }
                    else
                    {
                        // Snapping to the exact target covers the frame that overshoots moveTime.
                        // Finishing clears move, so the snap runs once.
                        if (useLocalPosition)
                            transform.localPosition = desiredPosition;
                        else
                            transform.position = desiredPosition;

                        OnFinishMove();
                    }
                    break;
                case MoveType.Velocity:
                    if (useLocalPosition)
                        transform.localPosition += velocity * Time.deltaTime;
                    else
                        transform.position += velocity * Time.deltaTime;

                    // The decay is per frame. With fricton 0.9, a speed of 10 becomes 8.1 after
                    // two frames.
                    velocity *= fricton;

                    // A squared length below 1 means a speed under 1 unit per second.
                    if(velocity.sqrMagnitude < 1)
                        OnFinishMove();
                    break;
            }
        }
    }

    void OnFinishMove()
    {
        //send event to listeners
        foreach (GameObject listener in listeners)
        {
            // SendMessage calls a method named OnFinishMove on the listener's scripts.
            listener.SendMessage("OnFinishMove");
        }
        
        if (!string.IsNullOrEmpty(onFinishMoveEvent))
        {
            EventSystem.Instance.PostEvent(new EventRequestData(onFinishMoveEvent, null, gameObject, 0.0f));
        }
        
        move = false;

        // Destroy(this) removes only this component, not the GameObject.
        if (destroyOnFinish)
            Destroy(this);
    }

    public void Move()
    {
        if (useLocalPosition)
            initialPosition = transform.localPosition;
        else
            initialPosition = transform.position;

        // Resetting timer lets a repeated Move start a fresh blend from the current position.
        move = true;
        timer = 0;
    }

    public void AddListener(GameObject obj)
    {
       listeners.Add(obj); 
    }

    public void RemoveListener(GameObject obj)
    {
        listeners.Remove(obj);
    }


    public void OnDrawGizmosSelected()
    {
        if (moveType == MoveType.Translate)
        {
            Gizmos.color = Color.red;
            Debug.DrawLine(transform.position, desiredPosition, Color.red);
            Gizmos.DrawWireSphere(desiredPosition, 0.5f);
        }
    }
}
