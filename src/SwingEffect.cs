/*
 * Rocks the object about its z axis along a sine wave. The swing is centred on the angle read at
 * Start, reaches m_range degrees to either side, and m_speed scales time. ResetOrient returns the
 * object to that centre angle.
 */
using UnityEngine;

public class SwingEffect : MonoBehaviour
{
    public float m_speed = 1;
    public float m_range = 20;

    float m_timer;
    float m_originalZ;

    void Start()
    {
        m_originalZ = transform.eulerAngles.z;
    }

    // Update is called once per frame
    void Update()
    {
        m_timer += Time.deltaTime*m_speed;

        Vector3 euler = transform.eulerAngles;
        euler.z = m_originalZ + Mathf.Sin(m_timer) * m_range;
        transform.eulerAngles= euler;
    }

    public void ResetOrient()
    {
        Vector3 euler = transform.eulerAngles;
        euler.z = m_originalZ;
        transform.eulerAngles = euler;
    }
}
