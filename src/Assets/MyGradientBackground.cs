using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MyGradientBackground : MonoBehaviour {

	Mesh m_mesh;
    int m_level;
    float[] m_color_change_x = { 255f, 705f, 970f, 1496f };
    float[] m_color_transition_x = { 20f, 1f, 20f, 2f };

	public Color m_colorTop1 = new Color(222.0f / 255.0f, 156.0f / 255.0f, 44.0f / 255.0f);
    public Color m_colorTop2 = new Color(57.0f / 255.0f, 148.0f / 255.0f, 204.0f / 255.0f);
	public Color m_colorBottom1 = new Color(222.0f / 255.0f, 222.0f / 255.0f, 222.0f / 255.0f);
    public Color m_colorBottom2 = new Color(222.0f / 255.0f, 222.0f / 255.0f, 222.0f / 255.0f);
	
	// Layer that will be used to render the gradient.
	// user should be careful not to use the same layer for anything else in the scene
	public int m_gradientLayer = 7;

    void OnSetLevel(int p_level)
    {
        m_level = p_level;
    }
    
    void Awake()
	{
		// The layer is used as a bit shift into a 32-bit culling mask, so it must be within 0..31.
		m_gradientLayer = Mathf.Clamp(m_gradientLayer, 0, 31);
		if(!camera)
		{
			Debug.LogError("Must attach GradientBackground script to the camera");
			return;
		}
	    // Only depth is cleared, so the gradient drawn by the lower-depth camera stays visible
	    // behind this camera's output.
	    camera.clearFlags = CameraClearFlags.Depth;
		// Do not render the gradientLayer layer with the main camera
		camera.cullingMask = camera.cullingMask & ~(1 << m_gradientLayer);
	    // Create the gradient camera
	    Camera gradientCam = new GameObject("Gradient Cam", typeof(Camera)).camera;
	    // The gradient camera draws one depth step below this camera, so it renders first and sits
	    // behind the scene.
	    gradientCam.depth = camera.depth - 1;
	    gradientCam.cullingMask = 1 << m_gradientLayer;
	
		// Create the mesh
		m_mesh = new Mesh();
		m_mesh.vertices = new Vector3[] 
		{
			// Use vertices at -100 and 100 so that the gradient is large enough to 
			// fill the screen no matter how much the camera angle is changed.
			new Vector3(-100, 0.577f, 1),
			new Vector3(100, 0.577f, 1),
			new Vector3(-100, -0.577f, 1),
			new Vector3(100, -0.577f, 1)
		};
		m_mesh.colors = new Color[]
		{
			m_colorTop1,
			m_colorTop1,
			m_colorBottom1,
			m_colorBottom1
		};
		// Both triangles wind clockwise as seen from the camera looking along +z, so their front
		// faces are drawn.
		m_mesh.triangles = new int[] {0, 1, 2, 1, 3, 2};

		Material material = new Material(
			"Shader \"Vertex Color Only\"{Subshader{BindChannels{Bind \"vertex\", vertex Bind \"color\", color}Pass{}}}");
			
		GameObject g = new GameObject("Gradient Plane",	typeof(MeshFilter), typeof(MeshRenderer));
		g.GetComponent<MeshFilter>().mesh = m_mesh;
		g.renderer.material = material; 
		g.layer = m_gradientLayer;
	}

    void Update()
    {
        // m_level indexes four-entry tables, so it must stay within 0..3.
        float xa = m_color_change_x[m_level] - m_color_transition_x[m_level];
        float xb = m_color_change_x[m_level] + m_color_transition_x[m_level];

        if (transform.position.x < xa)
        {
            m_mesh.colors = new Color[]
            {
                m_colorTop1,
			    m_colorTop1,
			    m_colorBottom1,
			    m_colorBottom1
            };
        }
        else if (transform.position.x > xb)
        {
            m_mesh.colors = new Color[]
            {
                m_colorTop2,
			    m_colorTop2,
			    m_colorBottom2,
			    m_colorBottom2
            };
        }
        else
        {
            // t runs from 0 at xa to 1 at xb, spread over twice the transition width. For level 0,
            // xa = 235 and xb = 275, so x = 255 gives t = 0.5.
            float t = (transform.position.x - xa) / (2.0f * m_color_transition_x[m_level]);

            m_mesh.colors = new Color[]
            {
                Color.Lerp(m_colorTop1, m_colorTop2, t),
			    Color.Lerp(m_colorTop1, m_colorTop2, t),
			    Color.Lerp(m_colorBottom1, m_colorBottom2, t),
			    Color.Lerp(m_colorBottom1, m_colorBottom2, t)
            };
        }
    }
}
