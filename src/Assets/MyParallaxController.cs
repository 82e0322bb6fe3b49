/*
 * Moves an object by the main camera's movement since a baseline point, scaled by 1 - m_f, which
 * makes a parallax layer.
 */
using UnityEngine;

public class MyParallaxController : MonoBehaviour {

    public float m_f;
    Vector3 m_start = Vector3.zero;
    Vector3 m_camera_start = Vector3.zero;

    void OnResetParallax()
    {
        m_camera_start.x = Camera.main.transform.position.x;
        m_camera_start.y = Camera.main.transform.position.y;
        m_camera_start.z = Camera.main.transform.position.z;
    }

    void OnSetParallax(Vector2 p_position)
    {
        m_camera_start.x = p_position.x;
        m_camera_start.y = p_position.y;
        m_camera_start.z = Camera.main.transform.position.z;
    }

    // Use this for initialization
    void Start () {
	    m_start.x = transform.position.x;
        m_start.y = transform.position.y;
        m_start.z = transform.position.z;
    }
	
	// Update is called once per frame
	void Update () {
        // A zero baseline counts as unset and is filled in from the camera's current position.
        if (m_camera_start == Vector3.zero)
        {
            OnResetParallax();
        }
        // With m_f 0 the object follows the camera, with 1 it stays where it started, and with 0.5
        // it moves half as far.
        float y = m_start.y + (Camera.main.transform.position.y - m_camera_start.y) * (1.0f - m_f);
        float x = m_start.x + (Camera.main.transform.position.x - m_camera_start.x) * (1.0f - m_f);
        transform.position = new Vector3(x, y, m_start.z);
	}
}
