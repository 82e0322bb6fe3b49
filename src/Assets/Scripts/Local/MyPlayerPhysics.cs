/*
 * Moves a box-collider body by casting rays before each translation: up to three downward rays
 * from the bottom edge and up to three horizontal rays from the leading side, each reaching the
 * requested distance plus a skin margin. A hit shortens the move so the body stops short of the
 * surface and sets the grounded or stopped flag. The vertical hit also gives a slope angle, and
 * the body's z rotation eases toward it through MyUtils.IncrementTowards. On levels 1 to 3, while
 * not invincible, touching an object whose parent carries MyStateData broadcasts OnWillDie to
 * every GameObject and forces a fixed downward move. Start caches the collider size and center
 * that Move relies on, and Reset grants one second of invincibility.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class MyPlayerPhysics : MonoBehaviour {

    public LayerMask m_collisionMask;

    private Vector3 m_size;
    private Vector3 m_center;
    /// <summary>
    /// Rate in radians per second at which m_currentRotation eases toward the slope angle.
    /// </summary>
    private float m_acceleration = 1f;
    /// <summary>
    /// Gap kept between collider and surface; rays are lengthened by it and hits are shortened by
    /// it.
    /// </summary>
    private float m_skin = .3f;
    private bool m_will_die;
    private bool m_invincible;
    private int m_level;

    /// <summary>
    /// Move runs its deadly-contact test only when this is 1, 2 or 3.
    /// </summary>
    private void OnSetLevel(int p_level) {
        m_level = p_level;
    }

    private float m_currentRotation;

    public bool IsRotated() {
        // 0.017 radians is just under one degree, so tiny residual tilts still count as level.
        return Mathf.Abs(m_currentRotation) > 0.017f;
    }

    private float m_amountToMoveUp;

    public float GetAmountToMoveUp() {
        return m_amountToMoveUp;
    }

    private bool m_grounded;
    private bool m_stopped;

    public bool IsAir() {
        return !IsGrounded() && !IsRotated();
    }

    public bool IsGrounded() {
        return m_grounded;
    }

    public bool IsStopped() {
        return m_stopped;
    }

    private Ray m_ray;
    private RaycastHit m_hit;

    public void Reset() {
        m_grounded = false;
        m_stopped = false;
        m_will_die = false;
        m_invincible = true;
        Invoke("Vincible", 1f);
    }

    public void Vincible() {
        m_invincible = false;
    }
    
    private void WillDie() {
        // Every GameObject found is messaged; DontRequireReceiver lets objects without an
        // OnWillDie handler ignore it.
        object[] objs = FindObjectsOfType(typeof(GameObject));
        foreach (GameObject go in objs) {
            go.SendMessage("OnWillDie", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Teleport(Vector2 p_position) {
        Vector3 v = Vector3.zero;
        v.x = p_position.x;
        v.y = p_position.y;
        v.z = transform.position.z;
        transform.position = v;
    }

    /// <summary>
    /// Shifts by a relative offset and marks the body grounded and stopped; the next Move clears
    /// both flags before recasting.
    /// </summary>
    public void Do_STP(float p_diff_x, float p_diff_y) {
        Vector3 v = Vector3.zero;
        v.x = transform.position.x + p_diff_x;
        v.y = transform.position.y + p_diff_y;
        v.z = transform.position.z;
        transform.position = v;
        m_grounded = true;
        m_stopped = true;
    }
    
    public void Move(Vector2 p_moveAmount) {
        float offset = 0.9f;
        float offset_up = 0.25f;
        float moveAmountY = p_moveAmount.y;
        float moveAmountX = p_moveAmount.x;
        Vector3 v = transform.position;
        float deltaRotation = 0;
	    float directionY = Mathf.Sign(p_moveAmount.y);
	    float directionX = Mathf.Sign(p_moveAmount.x);
        m_grounded = false;       
        // avant
        for (int i = 0; i < 3; i++) {
            // Mathf.Sign(0) is 1, so upward or zero vertical movement skips the ground check
            // entirely.
            if (directionY > 0) { break; }
            // With offset 0.9 and width 2, the rays start at x offsets +0.9, 0 and -0.9 from the
            // center.
            float x = v.x + m_center.x + offset * m_size.x / 2 * (1 - i);
            float y = v.y + m_center.y + (m_size.y / 2 - offset_up) * directionY;
            float z = v.z;
            m_ray = new Ray(new Vector3(x, y, z), new Vector3(0, directionY, 0));
            if (Physics.Raycast(m_ray, out m_hit, Mathf.Abs(p_moveAmount.y) + offset_up + m_skin, m_collisionMask)) {
                if (!m_will_die && !m_invincible) {
                    if (m_level == 1 || m_level == 2 || m_level == 3) {
                        MyStateData mystate = m_hit.collider.transform.parent.gameObject.GetComponent<MyStateData>();
                        if (mystate != null) {
                            this.WillDie();
                            m_will_die = true;
                            // Fixed drop; because m_will_die is now set, the clamp below is
                            // skipped.
                            moveAmountY = -0.75f;
                        }
                    }
                }
                if (!m_will_die) {
                    float d = Vector3.Distance(m_ray.origin, m_hit.point) - offset_up;
                    deltaRotation = -2 * Mathf.Asin(m_hit.collider.transform.parent.transform.localRotation.z);
                    // Example: move -1 with the surface 0.5 below the bottom edge; the hit is 0.75
                    // away, d is 0.5, and the move becomes (0.5 - 0.3) * -1 = -0.2.
                    moveAmountY = (d - m_skin) * directionY;
                    m_grounded = true;
                }
                // Only the first ray that hits counts.
                break;
            }
        }
        m_amountToMoveUp = 0;
        m_stopped = false;
        // cote
        for (int i = 0; i < 3; i++) {
            // Rays leave the leading face at heights +0.45h, 0 and -0.45h; zero horizontal
            // movement still casts to the right.
            float x = v.x + m_center.x + m_size.x / 2 * directionX;
            float y = v.y + m_center.y + offset * m_size.y / 2 * (1 - i);
            float z = v.z;
            m_ray = new Ray(new Vector3(x, y, z), new Vector3(directionX, 0, 0));
            if (Physics.Raycast(m_ray, out m_hit, Mathf.Abs(p_moveAmount.x) + m_skin, m_collisionMask)) {
                if (!m_will_die && !m_invincible) {
                    if (m_level == 1 || m_level == 2 || m_level == 3) {
                        MyStateData mystate = m_hit.collider.transform.parent.gameObject.GetComponent<MyStateData>();
                        if (mystate != null) {
                            this.WillDie();
                            m_will_die = true;
                            moveAmountY = -0.75f;
                        }
                    }
                }
                if (!m_will_die) {
                    float d = Vector3.Distance(m_ray.origin, m_hit.point);
                    // Already within the skin, so no horizontal movement is allowed.
                    if (d > m_skin) {
                        moveAmountX = (d - m_skin) * directionX;
                    } else {
                        moveAmountX = 0;
                    }
                    m_stopped = true;
                }
                break;
            }
        }
        Vector2 moveAmount = new Vector2(moveAmountX, moveAmountY);
        // Translate uses local space, so the move follows the current tilt while the rays were
        // cast along world axes.
        transform.Translate(moveAmount);
        m_currentRotation = MyUtils.IncrementTowards(m_currentRotation, deltaRotation, m_acceleration);
        float s = -Mathf.Sin(0.5f * m_currentRotation);
        float c = Mathf.Cos(0.5f * m_currentRotation);
        transform.localRotation = new Quaternion(0, 0, s, c);
    }
    
    private void Start() {
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        m_size = boxCollider.size;
        m_center = boxCollider.center;
    }
}
