/*
 * Follows a target transform in LateUpdate, moving the camera's x and y toward it through
 * MyUtils.IncrementTowards while keeping its own z. Tracking speed grows with distance, and y is
 * clamped to the limits from SetLimits. Within a window set by SetAdjustData, x is pushed aside by
 * an amount that ramps up and back down. Awake caches the MyFe and MyHud components that the
 * RequireComponent attributes place on this object.
 */
using UnityEngine;

[RequireComponent(typeof(MyFe))]
[RequireComponent(typeof(MyHud))]
public class MyGameCamera : MonoBehaviour
{
  private Transform m_target;
  private float m_trackSpeed = 10.0f;
  private Vector3 position = Vector3.zero;
  private float m_min_y;
  private float m_max_y;

  private float m_adjustXcenter;
  private float m_adjustXbefore;
  private float m_adjustXafter;
  private float m_adjustXamount;
  
  private MyFe m_fe;
  private MyHud m_hud;

  public void SetAdjustData(float center, float before, float after, float amount)
  {
    m_adjustXcenter = center;
    m_adjustXbefore = before;
    m_adjustXafter = after;
    m_adjustXamount = amount;
  }
  
  public MyFe GetFe() { return m_fe; }
  public MyHud GetHud() { return m_hud; }

  public void SetTarget(Transform p_t) { m_target = p_t; JumpToTarget(); }
  public void SetLimits(float p_min_y, float p_max_y) { m_min_y = p_min_y; m_max_y = p_max_y; }

  public void JumpToTarget()
  {
    if (m_target)
    {
      position.x = m_target.position.x;
      position.y = m_target.position.y;
      position.z = transform.position.z;
      transform.position = position;
    }
    // Clearing the centre turns off the x offset until SetAdjustData is called again.
    m_adjustXcenter = 0.0f;
  }
  
  void Awake()
  {
    m_fe = GetComponent<MyFe>();
    m_hud = GetComponent<MyHud>();
  }
  
  void LateUpdate()
  {
    if (m_target) 
    {
      float adjustScale = 0.0f;
      float adjustAmount = 0.0f;
      
      // Scale ramps from 0 to 1 between centre−before and the centre, then back to 0 at
      // centre+after. Example: centre 10, before 4 and target x 8 give (8−10+4)/4 = 0.5, so the
      // offset is half the amount.
      if (m_adjustXcenter > 0)
      {
        if (m_target.position.x < (m_adjustXcenter - m_adjustXbefore))
        {
          adjustScale = 0.0f;
        }
        else if (m_target.position.x > (m_adjustXcenter + m_adjustXafter))
        {
          adjustScale = 0.0f;
        }
        else if (m_target.position.x < m_adjustXcenter)
        {
          adjustScale = (m_target.position.x - m_adjustXcenter + m_adjustXbefore) / m_adjustXbefore;
        }
        else
        {
          adjustScale = -(m_target.position.x - m_adjustXcenter - m_adjustXafter) / m_adjustXafter;
        }
        
        adjustAmount = m_adjustXamount * adjustScale;
      }

      // Distance is capped at 10 and normalised, then cubed and multiplied by 4. At distance 5
      // this gives 0.125×4 = 0.5, so speed is 10×1.5 = 15; at 10 or more, speed is 50.
      float distanceScale = Mathf.Min(Vector2.Distance(transform.position, m_target.position), 10.0f) / 10.0f;
      distanceScale = distanceScale * distanceScale * distanceScale * 4.0f;
      position.x = MyUtils.IncrementTowards(transform.position.x, m_target.position.x + adjustAmount, m_trackSpeed * (1.0f + distanceScale));
      position.y = MyUtils.IncrementTowards(transform.position.y, Mathf.Min(m_max_y, Mathf.Max(m_min_y, m_target.position.y)), m_trackSpeed * (1.0f + distanceScale));
      position.z = transform.position.z;
      transform.position = position;
    }
  }
}
