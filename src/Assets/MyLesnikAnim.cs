/*
 * Moves an object in a straight line at constant velocity while spinning it about Z. It loops back
 * to its start pose once it is more than 86 units from m_x0 in x. Reset places it m_delay thirds
 * of that distance behind the start, so copies with delays 0, 1 and 2 run staggered. The pause
 * messages freeze Update.
 */
using UnityEngine;

public class MyLesnikAnim : MonoBehaviour {

    float m_dstx = 86.0f;
    float m_deltax = 86.0f / 3.0f;
    public float m_x0;
    public float m_y0;
    public float m_r0;
    public float m_dtx;
    public float m_dty;
    public float m_dr;
    public float m_delay;
    public bool m_hidden;

    Vector3 m_position = Vector3.zero;
    float m_rotation;
    float m_speed = 1.0f;

    bool m_game_paused = false;

    void OnPauseGame()
    {
        m_game_paused = true;
    }

    void OnUnPauseGame()
    {
        m_game_paused = false;
    }

    /// <summary>
    /// Builds a Z-axis quaternion from m_rotation in degrees using half the angle; 90 gives z = w =
    /// 0.707.
    /// </summary>
    void SetRotation()
    {
        float angle = 0.5f * m_rotation * Mathf.PI / 180.0f;
        float axe_z = Mathf.Sin(angle);
        float axe_w = Mathf.Cos(angle);
        transform.localRotation = new Quaternion(0.0f, 0.0f, axe_z, axe_w);    
    }

    public void Reset()
    {
        // Delay 1 starts the object at m_x0 - 28.67, but later loops restart at m_x0 itself.
        m_position.x = m_x0 - m_delay * m_deltax;
        m_position.y = m_y0;
        m_position.z = transform.position.z;
        transform.position = m_position;
        m_rotation = m_r0;
        SetRotation();
        enabled = true;
    }

    void OnEnable()
    {
        if (!m_hidden)
        {
            MeshRenderer mr = transform.GetComponentInChildren<MeshRenderer>();
            mr.enabled = true;
        }
    }

    void Start()
    {
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_game_paused)
        {
            return;
        }

        float dt = m_speed * Time.deltaTime;
        m_position.x = m_position.x + m_dtx * dt;
        m_position.y = m_position.y + m_dty * dt;
        m_position.z = transform.position.z;
        m_rotation = m_rotation + m_dr * dt;
        if (Mathf.Abs(m_position.x - m_x0) > m_dstx)
        {
            m_position.x = m_x0;
            m_position.y = m_y0;
            m_rotation = m_r0;
        }
        transform.position = m_position;
        SetRotation();
    }
}
