/*
 * Tweens an object's position, scale and z rotation from inspector start values toward their end
 * values. The rate is m_speed[m_speed_ix] times frame time. Reset restores the start pose, may
 * hide the child mesh and enables the component only when m_playNow is set. Update then advances
 * the tween on each unpaused frame. When a translation passes its end, the object reverses (once
 * with m_twice, indefinitely with m_cyclic) or snaps to the end, reports to the MyGameManager on
 * the main camera and disables itself.
 */
using UnityEngine;

public class MyPushAnim : MonoBehaviour {

	public float m_x0;
	public float m_y0;
	public float m_r0;

	public float m_sx0;
	public float m_sy0;
	
	public float m_dtx;
	public float m_dty;
	public float m_dsx;	
	public float m_dsy;	
	public float m_dr;
	
	public bool m_cyclic;
	public bool m_playNow;
	public bool m_noEnd;
	public bool m_hidden;
	public bool m_twice;
	public bool m_randomize;
	public float m_timeEnd;

	public int m_speed_ix;

	private int m_sign = 1;
	private int m_cycle;

	private Vector3 m_position = Vector3.zero;
	private Vector3 m_scale = Vector3.one;
	private float m_rotation;
	/// <summary>
	/// Reset overwrites entries 4 and 5 so that a leg takes a fixed time.
	/// </summary>
	private float[] m_speed = { 1, 0.5f, 2, 3, 1, 1 };

	private MyGameManager m_gameManager;

	private bool m_game_paused;
	private void OnPauseGame () {
		m_game_paused = true;
	}
	private void OnUnPauseGame () {
		m_game_paused = false;
	}

	private void SetRotation () {
		float angle = 0.5f * m_rotation * Mathf.PI / 180;
		float s = Mathf.Sin (angle);
		float c = Mathf.Cos (angle);
		transform.localRotation = new Quaternion (0, 0, s, c);
	}

	private void HideMe () {
		if (m_hidden) {
			MeshRenderer mr = transform.GetComponentInChildren<MeshRenderer>();
			mr.enabled = false;	
		}
	}

	public void Reset (bool hideme=true) {
		m_cycle = 0;
		m_sign = 1;
		if (m_speed_ix >= 4) {
			float time = 4; // 2sec * 2 sens sauf avion 3sec * 2 sens
			if (m_speed_ix == 5) {
				time = 6;
			}
			if (m_dtx != 0) {
				// Example: m_dtx 8 at index 4 gives 4/8 = 0.5, so the object moves 4 units per
				// second and covers the 8-unit leg in 2 seconds; index 5 takes 3 seconds.
				m_speed[m_speed_ix] = time/Mathf.Abs(m_dtx);
			} else if (m_dty != 0) {
				m_speed[m_speed_ix] = time/Mathf.Abs(m_dty);
			}
		}
		m_position.y = m_y0;
		if (m_randomize) {
			// Random start offset within plus or minus 95% of m_dty.
			m_position.y += m_dty * 0.95f * (1 - 2 * Random.value);
		}
		m_position.x = m_x0;
		m_position.z = transform.position.z;
		transform.position = m_position;
		m_scale.x = m_sx0;
		m_scale.y = m_sy0;
		transform.localScale = m_scale;
		m_rotation = m_r0;
		SetRotation ();
		if (hideme && !m_playNow) {
			this.HideMe();
		}
		// A disabled component gets no Update calls until it is enabled elsewhere.
		enabled = m_playNow;
	}

	private void OnEnable () {
		if (m_twice && m_hidden) {
			MeshRenderer mr = transform.GetComponentInChildren<MeshRenderer>();
			mr.enabled = true;
		}
	}

	private void Awake () {
		if (!m_playNow) {
			this.HideMe();
		}
	}

	private void Start () {
		Reset (false);

		m_gameManager = Camera.main.gameObject.GetComponent<MyGameManager>();
	}

	void Update () {
		if (m_game_paused) {
			return;
		}

		float time = m_speed[m_speed_ix] * Time.deltaTime;
		
		// scale; assume all are non positive
		if (m_dsx != 1) {
			m_scale.x -= (1 - m_dsx) * time;
			// The product turns negative once the scale passes m_dsx, which is a target scale, and
			// the scale is then clamped to it; from 1 toward 0.5 it shrinks by 0.5 * time per
			// frame.
			if ((1 - m_dsx)*(m_scale.x - m_dsx) < 0) {
				m_scale.x = m_dsx;
			}
		}
		if (m_dsy != 1) {
			m_scale.y -= (1 - m_dsy) * time;
			if ((1 - m_dsy)*(m_scale.y - m_dsy) < 0) {
				m_scale.y = m_dsy;
			}
		}
		transform.localScale = m_scale;
		
		// translate
		bool endit = false;
		m_position.x += m_dtx * m_sign * time;
		// A positive product means the position has passed x0 + dtx * sign; after a reversal that
		// end is x0 - dtx, and a zero dtx never ends.
		if (!m_noEnd && (m_dtx * m_sign)*(m_position.x - m_x0 - m_dtx * m_sign) > 0) { // attention 0 ou pas 0 veut dire fini
			if ((m_twice && m_cycle < 1) || m_cyclic) {
				endit = true;
			} else {
				m_position.x = m_x0 + m_dtx * m_sign;
				m_gameManager.MyPushAnimEnded (this.gameObject);
				enabled = false;
			}
		}
		m_position.y += m_dty * m_sign * time;
		if (!m_noEnd && (m_dty * m_sign)*(m_position.y - m_y0 - m_dty*m_sign) > 0) { // attention idem
			if ((m_twice && m_cycle < 1) || m_cyclic) {
				endit = true;
			} else {
				m_position.y = m_y0 + m_dty * m_sign;
				// Skips a second notification when the x check already finished the tween this
				// frame.
				if (enabled) {
					m_gameManager.MyPushAnimEnded (this.gameObject);
				}
				enabled = false;
			}
		}
		if (endit) {
			// m_twice reverses once and raises m_cycle to 1, so the next end finishes the tween.
			if (m_twice && m_cycle < 1) {
				m_sign = -m_sign;
				m_cycle++;
			}
			else if (m_cyclic) {
				m_sign = -m_sign;
			}
		}

		m_position.z = transform.position.z;
		transform.position = m_position;

		// rotate
		m_rotation += m_dr * time;
		// Rotation only clamps at r0 + dr and never reverses.
		if (!m_noEnd && m_dr * (m_rotation - m_r0 - m_dr) > 0) {
			m_rotation = m_r0 + m_dr;
		}
		SetRotation ();
	}
}
