/*
 * Plays a frame animation on a mesh found on this object or a child, rewriting its four UV corners
 * and setting this transform's local scale and position for each frame. Start caches that mesh and
 * disables the component if the frames or mesh are missing. Update advances a fractional frame
 * counter by elapsed time times a rate from a fixed table, then loops or stops on the last frame.
 * The UV, offset and scale arrays are read at the same index.
 */
using UnityEngine;

public class MyAnimatedTexture : MonoBehaviour {
	public Rect[] m_uvAnim;
	public Vector2[] m_offAnim;
	public Vector2[] m_sclAnim;
	public bool m_frame_paused = false;
	public bool m_right = true;
	public bool m_oneShot = false;
	public bool m_keepEnabled = false;
	public int m_fps_ix = 0;
	/// <summary>
	/// m_fps_ix picks the playback rate from this table, so it must be 0 to 5.
	/// </summary>
	int[] m_fps = { 20, 10, 3, 2, 20, 20 };
	Mesh m_mesh = null;
	/// <summary>
	/// -1 matches no index, so the next ShowFrame always redraws.
	/// </summary>
	int m_lastIndex = -1;
	float m_frame = 0;
	bool m_player_paused = false;
	void OnPausePlayer () {
		m_player_paused = true;
	}
	void OnUnPausePlayer () {
		m_player_paused = false;
	}
	public void Reset () {
		m_frame = 0;
		m_lastIndex = -1;
		// The mesh is only set once Start has run.
		if( m_mesh != null) {
			ShowFrame ((int)m_frame);
		}
	}
	public void SetFrame( int frame) {
		m_frame = frame;
	}
	void ShowFrame (int p_index) {
		if( p_index != m_lastIndex) {
			Vector2[] newUV = m_mesh.uv;
			if (m_right) {
				newUV [0] = new Vector2 (m_uvAnim [p_index].x, m_uvAnim [p_index].y);
				newUV [1] = new Vector2 (m_uvAnim [p_index].x, m_uvAnim [p_index].y + m_uvAnim [p_index].height);
				newUV [2] = new Vector2 (m_uvAnim [p_index].x + m_uvAnim [p_index].width, m_uvAnim [p_index].y + m_uvAnim [p_index].height);
				newUV [3] = new Vector2 (m_uvAnim [p_index].x + m_uvAnim [p_index].width, m_uvAnim [p_index].y);
			}
			else {
				newUV [3] = new Vector2 (m_uvAnim [p_index].x, m_uvAnim [p_index].y);
				newUV [2] = new Vector2 (m_uvAnim [p_index].x, m_uvAnim [p_index].y + m_uvAnim [p_index].height);
				newUV [1] = new Vector2 (m_uvAnim [p_index].x + m_uvAnim [p_index].width, m_uvAnim [p_index].y + m_uvAnim [p_index].height);
				newUV [0] = new Vector2 (m_uvAnim [p_index].x + m_uvAnim [p_index].width, m_uvAnim [p_index].y);
			}
			m_mesh.uv = newUV;
			transform.localScale = new Vector3 (m_sclAnim [p_index].x, m_sclAnim [p_index].y, 1); 
			if( m_right ) {
				transform.localPosition = new Vector3 (m_offAnim [p_index].x, m_offAnim [p_index].y, 0);
			} else {
				transform.localPosition = new Vector3 (-m_offAnim [p_index].x, m_offAnim [p_index].y, 0);
			}
			m_lastIndex = p_index;
		}
	}

	void Start () {
		if (m_uvAnim == null) {
			Debug.LogError ("No uvAnim");
			enabled = false;
		} else {
			MeshFilter meshFilter = GetComponentInChildren<MeshFilter> ();
			if (meshFilter == null) {
				Debug.LogError ("No meshFilter");
				enabled = false;
			} else {
				m_mesh = meshFilter.mesh;
				if (m_mesh == null) {
					Debug.LogError ("No mesh");
					enabled = false;
				}
			}
		}
	}
	
	void Update () {
		if (m_player_paused) {
			return;
		}
		if (!m_frame_paused) {
			// At index 1 (10 fps), a 0.05 s frame adds 0.5.
			m_frame += Time.deltaTime * m_fps [m_fps_ix];
		}
		int index = 0;
		if (m_oneShot) {
			index = (int)m_frame;
			// The counter keeps growing, but the last frame stays shown.
			if (index > m_uvAnim.Length - 1) {
				index = m_uvAnim.Length - 1;
				if (!m_keepEnabled) {
					MeshRenderer meshRenderer = GetComponent<MeshRenderer> ();
					meshRenderer.enabled = false;
				}
			}
		} else {
			// With 5 frames, a counter of 7.4 shows frame 7 % 5 = 2.
			index = (int)m_frame % m_uvAnim.Length;
		}
		ShowFrame (index);
	}
}
