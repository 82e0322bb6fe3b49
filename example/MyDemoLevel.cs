/*
 * Builds a small level entirely in code and then drives it and reads back what the screen would
 * show. The level has a tagged camera carrying the manager, front end and HUD, a player with state
 * sprites, ground strips, triggers, effect and animation objects. The constructor must run before
 * anything else: it calls Engine.Clear, then creates each object and fills the lists held by
 * MyGameManager, MyFe, MyHud and MyPlayerController. Wait, Click and Touch step the engine in
 * fixed 1/60 s frames. The read-back methods judge visibility only by whether the first
 * MeshRenderer under an object is enabled, and they decode HUD numbers from each digit quad's uv.
 */
using System.Collections.Generic;
using UnityEngine;

// The demo level, built in code as a Unity scene would hold it (art is blank quads), and the player's side of the
// host: clicks, touches, waits, and what the screen shows, read from the renderers that are on.
public class MyDemoLevel
{
    /// <summary>
    /// Fixed step given to Engine.RunFrame by Wait, Click and Touch; Wait turns seconds into a
    /// count of these frames.
    /// </summary>
    public const float m_frameTime = 1f / 60f;
    /// <summary>
    /// The player's collision mask is built from this as 1 &lt;&lt; 8 = 256, so only boxes on layer
    /// 8 are in it.
    /// </summary>
    public const int m_groundLayer = 8;
    /// <summary>
    /// Player spawn and the only entry of m_start_level; BuildFe also offsets button rects from it.
    /// </summary>
    public static readonly Vector3 m_start = new Vector3(0, 1, 0);

    public GameObject m_camera;
    public MyGameManager m_manager;
    public MyFe m_fe;
    public MyHud m_hud;
    public GameObject m_player;
    public MyPlayerController m_controller;
    /// <summary>
    /// Parent of every trigger that AddTrigger makes, so it has to exist before the first
    /// AddTrigger call.
    /// </summary>
    public GameObject m_triggers;

    public MyDemoLevel()
    {
        Engine.Clear();
        m_camera = new GameObject("Main Camera", typeof(Camera));
        // ScreenPoint reaches this camera only through Camera.main, which looks for this tag.
        m_camera.tag = "MainCamera";
        m_camera.transform.position = new Vector3(0, 0, -10);
        m_manager = m_camera.AddComponent<MyGameManager>();
        m_camera.AddComponent<MyGradientBackground>();
        m_camera.AddComponent<AudioSource>();
        // MyFe and MyHud are fetched, not added, so they must already be on the camera here;
        // BuildFe and BuildHud write into them.
        m_fe = m_camera.GetComponent<MyFe>();
        m_hud = m_camera.GetComponent<MyHud>();

        m_player = new GameObject("Player");
        m_player.transform.position = m_start;
        // Layer 9 is outside the mask set below, which holds layer 8 only.
        m_player.layer = 9;
        m_controller = m_player.AddComponent<MyPlayerController>();
        // The BoxCollider and MyPlayerPhysics are fetched rather than added, so they have to
        // arrive with MyPlayerController.
        m_player.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        m_player.GetComponent<MyPlayerPhysics>().m_collisionMask = 1 << m_groundLayer;
        m_player.AddComponent<AudioSource>().loop = true;
        // Every AddTrigger call appends to this list, so it is created before them.
        m_controller.m_triggers = new List<GameObject>();

        m_manager.m_player = m_player;
        m_manager.m_states = new List<GameObject>();
        m_manager.m_fxs = new List<GameObject>();
        m_manager.m_anims = new List<GameObject>();
        m_manager.m_animsR = new List<GameObject>();
        m_manager.m_animsH = new List<GameObject>();
        m_manager.m_start_level = new List<Vector3> { m_start };
        m_manager.m_camera_limits = new List<Vector3> { new Vector3(-100, -10, 20) };

        // BuildStates needs m_player and m_manager.m_states, and BuildFe and BuildHud need m_fe
        // and m_hud, all set above.
        BuildStates();
        BuildFe();
        BuildHud();

        // Two strips with tops at y = 0 and a gap from x = 20 to x = 23.
        AddGround(-10, 20, 0);
        AddGround(23, 70, 0);
        m_triggers = new GameObject("Triggers", typeof(MyTriggers));
        AddTrigger(MyScene.MyLayerState.VIT, 4, 1);
        AddTrigger(MyScene.MyLayerState.RES, 8, 1);
        AddTrigger(MyScene.MyLayerState.PCK, 12, 1).AddComponent<MyPckData>();
        AddTrigger(MyScene.MyLayerState.JMP, 17, 1);
        AddTrigger(MyScene.MyLayerState.ANI, 26, 1);
        // Only this trigger is scaled; the push animation added next sits at the same point (30,
        // 4).
        AddTrigger(MyScene.MyLayerState.EFF, 30, 4).transform.localScale = new Vector3(6, 6, 1);
        AddPushAnim(m_manager.m_anims, 30, 4).m_dty = 2;
        AddTrigger(MyScene.MyLayerState.SLJ, 30, 7.5f);
        // A second push animation at the SLJ trigger's point, flagged hidden.
        MyPushAnim hidden = AddPushAnim(m_manager.m_anims, 30, 7.5f);
        hidden.m_hidden = true;
        hidden.m_dtx = 4;
        AddTrigger(MyScene.MyLayerState.BYC, 35, 1);
        // The bike quads go into m_animsH, not m_anims.
        m_manager.m_animsH.Add(Quad("Bike", null, 36.5f, 1));
        AddTrigger(MyScene.MyLayerState.DRP, 46, 1);
        m_manager.m_animsH.Add(Quad("Bike parked", null, 47, 1));
        AddTrigger(MyScene.MyLayerState.END, 60, 1);
        // One effect per listed state: a 5-frame one-shot sprite whose renderer starts disabled,
        // so Shown reports it hidden until that renderer is enabled.
        foreach (MyScene.MyLayerState s in new MyScene.MyLayerState[] {
            MyScene.MyLayerState.VIT, MyScene.MyLayerState.SAR, MyScene.MyLayerState.SEM, MyScene.MyLayerState.BUT,
            MyScene.MyLayerState.TRS, MyScene.MyLayerState.SPL, MyScene.MyLayerState.SLJ })
        {
            GameObject fx = Node("FX " + s, null, 0, 0);
            fx.AddComponent<MyStateData>().m_state = s;
            fx.AddComponent<AudioSource>();
            Animate(fx, 5, 0).m_oneShot = true;
            fx.GetComponentInChildren<MeshRenderer>().enabled = false;
            m_manager.m_fxs.Add(fx);
        }

        Quad("Parallax", null, 0, 3).AddComponent<MyParallaxController>().m_f = 0.5f;
        MyLesnikAnim lesnik = new GameObject("Lesnik").AddComponent<MyLesnikAnim>();
        // The art quad is parented to lesnik and placed at its local origin.
        Quad("Lesnik art", lesnik.transform, 0, 0);
        lesnik.m_x0 = 5;
        lesnik.m_y0 = 5;
        lesnik.m_dtx = 2;
        lesnik.m_dr = 10;
    }

    // the player's state sprites, each with two sounds
    void BuildStates()
    {
        // Seven fixed states, then the loop appends every value from RUN_BYC up to FIR_HAM
        // inclusive, following the enum's numeric order.
        List<MyScene.MyLayerState> states = new List<MyScene.MyLayerState> {
            MyScene.MyLayerState.STP, MyScene.MyLayerState.RUN, MyScene.MyLayerState.JMP, MyScene.MyLayerState.FLY,
            MyScene.MyLayerState.PSH, MyScene.MyLayerState.POW, MyScene.MyLayerState.HEL };
        for (MyScene.MyLayerState s = MyScene.MyLayerState.RUN_BYC; s <= MyScene.MyLayerState.FIR_HAM; s++) { states.Add(s); }
        foreach (MyScene.MyLayerState s in states)
        {
            GameObject state = new GameObject("State " + s, typeof(MyStateData), typeof(AudioSource), typeof(AudioSource));
            state.GetComponent<MyStateData>().m_state = s;
            state.transform.parent = m_player.transform;
            // Setting the parent keeps the world position, so the local position is reset
            // afterwards to put the sprite on the player.
            state.transform.localPosition = Vector3.zero;
            Animate(state, 4, 0);
            // PlayerSprite scans this list in insertion order and reports the first shown state.
            m_manager.m_states.Add(state);
        }
    }

    // every front-end element of the screens, on the camera; a button's rect is where its element is when play starts
    void BuildFe()
    {
        m_fe.m_fes = new List<GameObject>();
        // Counts the buttons already placed per screen, so each further button on the same screen
        // sits 2.5 units to the right.
        Dictionary<string, int> buttons = new Dictionary<string, int>();
        // Walks every enum value from WIN to LVL_OFF_V4 inclusive.
        for (MyScene.MyLayerState s = MyScene.MyLayerState.WIN; s <= MyScene.MyLayerState.LVL_OFF_V4; s++)
        {
            // The screen is the name up to the first underscore, so WIN_STR_V1 belongs to WIN.
            string screen = s.ToString().Split('_')[0];
            // A state counts as a button exactly when MyFe has a field named m_ plus the state's
            // name, and its rect is written into that field by reflection.
            System.Reflection.FieldInfo rect = ButtonRect(s);
            Vector2 at = Vector2.zero;
            if (rect != null)
            {
                int k = buttons.ContainsKey(screen) ? buttons[screen] : 0;
                buttons[screen] = k + 1;
                // The first button on a screen gets k = 0 and at = (-6, -3), and the second gets k
                // = 1 and at = (-3.5, -3).
                at = new Vector2(-6 + 2.5f * k, -3);
                // With m_start = (0, 1), the first button's rect is x -6.325, y -2.475, 2 wide and
                // 1 high.
                rect.SetValue(m_fe, new Rect(m_start.x + at.x - 0.325f, m_start.y + at.y - 0.475f, 2, 1));
            }
            else if (s >= MyScene.MyLayerState.WIN_STR_V1 && s <= MyScene.MyLayerState.WIN_STR_V3)
            {
                // Places WIN_STR_V1, V2 and V3 at x = -2.5, 0 and 2.5, relative to V2, at y = 1.
                at = new Vector2(2.5f * (s - MyScene.MyLayerState.WIN_STR_V2), 1);
            }
            // Each element is a child of the camera at its offset; elements that are neither
            // buttons nor WIN_STR stay at (0, 0).
            GameObject fe = Node("FE " + s, m_camera.transform, at.x, at.y);
            fe.AddComponent<MyStateData>().m_state = s;
            m_fe.m_fes.Add(fe);
            // Only WIN_V1 gets an animated one-shot sprite and becomes the single entry of m_fans;
            // every other element gets a still quad.
            if (s == MyScene.MyLayerState.WIN_V1)
            {
                fe.AddComponent<AudioSource>();
                Animate(fe, 5, 0).m_oneShot = true;
                m_fe.m_fans = new List<GameObject> { fe };
            }
            else
            {
                Quad("FE art", fe.transform, 0, 0);
            }
        }
    }

    // digits of ten frames that hold the frame the HUD sets; the pack frame of level 0
    void BuildHud()
    {
        GameObject[] digits = new GameObject[6];
        for (int i = 0; i < digits.Length; i++)
        {
            // Six digits in a row at x = -7 to -2, y = 4, each a 10-frame sprite so frame i can
            // stand for digit i.
            digits[i] = Node("HUD " + i, m_camera.transform, -7 + i, 4);
            Animate(digits[i], 10, 0).m_frame_paused = true;
        }
        // The first three digits are the hundreds, tens and ones that Vitamins reads back in that
        // order.
        m_hud.m_vit_hun = digits[0];
        m_hud.m_vit_ten = digits[1];
        m_hud.m_vit_one = digits[2];
        m_hud.m_lif_one = digits[3];
        m_hud.m_pow_one = digits[4];
        m_hud.m_pof_one = digits[5];
        // Five pack quads; Packs counts those whose renderers are enabled.
        m_hud.m_frm_v1 = Quad("HUD FRM_V1", m_camera.transform, 2, 4);
        m_hud.m_pck_v1 = Quad("HUD PCK_V1", m_camera.transform, 3, 4);
        m_hud.m_pck_v2 = Quad("HUD PCK_V2", m_camera.transform, 4, 4);
        m_hud.m_pck_v3 = Quad("HUD PCK_V3", m_camera.transform, 5, 4);
        m_hud.m_pck_v4 = Quad("HUD PCK_V4", m_camera.transform, 6, 4);
        m_hud.m_pck_v5 = Quad("HUD PCK_V5", m_camera.transform, 7, 4);
    }

    // a button is a state that MyFe holds a rect for
    static System.Reflection.FieldInfo ButtonRect(MyScene.MyLayerState p_state) { return typeof(MyFe).GetField("m_" + p_state); }

    public static GameObject Node(string p_name, Transform p_parent, float p_x, float p_y)
    {
        GameObject node = new GameObject(p_name);
        // The parent is set before the local position, so the coordinates are relative to the
        // parent, or world coordinates when the parent is null.
        node.transform.parent = p_parent;
        node.transform.localPosition = new Vector3(p_x, p_y, 0);
        return node;
    }

    // a blank quad: 4 vertices and 4 uv, no texture
    public static GameObject Quad(string p_name, Transform p_parent, float p_x, float p_y)
    {
        GameObject quad = Node(p_name, p_parent, p_x, p_y);
        Mesh mesh = new Mesh();
        // Corners go bottom-left, top-left, top-right, bottom-right, so uv[0] and uv[3] are the
        // two bottom corners that ShownFrame compares.
        mesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
        mesh.uv = new Vector2[4];
        quad.AddComponent<MeshFilter>().mesh = mesh;
        quad.AddComponent<MeshRenderer>();
        return quad;
    }

    // a quad under the object showing frames side by side along u, in place and unscaled
    public static MyAnimatedTexture Animate(GameObject p_object, int p_frames, int p_fps_ix)
    {
        MyAnimatedTexture at = Quad("Sprite", p_object.transform, 0, 0).AddComponent<MyAnimatedTexture>();
        at.m_fps_ix = p_fps_ix;
        at.m_uvAnim = new Rect[p_frames];
        at.m_offAnim = new Vector2[p_frames];
        at.m_sclAnim = new Vector2[p_frames];
        for (int i = 0; i < p_frames; i++)
        {
            // Frame i of n covers u from i/n to (i+1)/n; with 4 frames, frame 2 is Rect(0.5, 0,
            // 0.25, 1).
            at.m_uvAnim[i] = new Rect((float)i / p_frames, 0, 1f / p_frames, 1);
            at.m_sclAnim[i] = new Vector2(1, 1);
        }
        return at;
    }

    // the frame a quad shows, read from its uv; -1 before the first
    public static int ShownFrame(GameObject p_quad)
    {
        // Takes the first MyAnimatedTexture under the object, then the first MeshFilter under
        // that, which is its own sprite quad.
        MyAnimatedTexture at = p_quad.GetComponentInChildren<MyAnimatedTexture>();
        Vector2[] uv = at.GetComponentInChildren<MeshFilter>().mesh.uv;
        for (int i = 0; i < at.m_uvAnim.Length; i++)
        {
            // Uses the smaller u of the two bottom corners, so a quad with its u swapped still
            // matches. The test is exact float equality, and -1 comes back when that u equals no
            // frame start.
            if (at.m_uvAnim[i].x == Mathf.Min(uv[0].x, uv[3].x)) { return i; }
        }
        return -1;
    }

    // ground whose collider sits on a child, as the physics reads the parent
    public GameObject AddGround(float p_x0, float p_x1, float p_top)
    {
        GameObject ground = new GameObject("Ground");
        // The parent sits at the strip's midpoint, half a unit below p_top, so the 1-unit box tops
        // out at p_top; AddGround(-10, 20, 0) gives centre (5, -0.5) and width 30.
        ground.transform.position = new Vector3((p_x0 + p_x1) / 2, p_top - 0.5f, 0);
        GameObject box = new GameObject("Ground box", typeof(BoxCollider));
        // The layer goes on the box's own object, because ray casts test the layer of the
        // collider's object.
        box.layer = m_groundLayer;
        box.GetComponent<BoxCollider>().size = new Vector3(p_x1 - p_x0, 1, 1);
        box.transform.parent = ground.transform;
        // Reset after parenting so the box sits exactly on the parent.
        box.transform.localPosition = Vector3.zero;
        return ground;
    }

    public GameObject AddTrigger(MyScene.MyLayerState p_state, float p_x, float p_y)
    {
        GameObject trigger = new GameObject("Trigger " + p_state, typeof(MyStateData));
        trigger.GetComponent<MyStateData>().m_state = p_state;
        trigger.transform.parent = m_triggers.transform;
        // Set after parenting, so this is a world position whatever m_triggers' transform is.
        trigger.transform.position = new Vector3(p_x, p_y, 0);
        m_controller.m_triggers.Add(trigger);
        return trigger;
    }

    /// <summary>
    /// Builds a push animation starting at unit scale, adds its node to p_list and returns the
    /// component so that callers can set further fields.
    /// </summary>
    public MyPushAnim AddPushAnim(List<GameObject> p_list, float p_x, float p_y)
    {
        GameObject anim = new GameObject("Anim");
        Quad("Anim art", anim.transform, 0, 0);
        MyPushAnim push = anim.AddComponent<MyPushAnim>();
        push.m_x0 = p_x;
        push.m_y0 = p_y;
        push.m_sx0 = 1;
        push.m_sy0 = 1;
        push.m_dsx = 1;
        push.m_dsy = 1;
        p_list.Add(anim);
        return push;
    }

    public void Wait(float p_seconds)
    {
        // Rounds to the nearest whole frame count, with at least one frame: 0.5 s gives 30 frames
        // and 0 s gives 1. The loop stops early once Engine.QuitCalled is true.
        for (int i = 0; i < Mathf.Max(1, (int)(p_seconds / m_frameTime + 0.5f)) && !Engine.QuitCalled; i++) { Engine.RunFrame(m_frameTime); }
    }

    // the mouse pressed for one frame at a screen pixel from the bottom left, then a frame released
    public void Click(float p_x, float p_y)
    {
        Engine.SetMouse(new Vector2(p_x, p_y), true);
        Engine.RunFrame(m_frameTime);
        Engine.SetMouse(new Vector2(p_x, p_y), false);
        Engine.RunFrame(m_frameTime);
    }

    public void Touch(float p_x, float p_y)
    {
        // Like Click: one frame with a touch at the point, then one frame after SetTouches is
        // called with no point.
        Engine.SetTouches(new Vector2(p_x, p_y));
        Engine.RunFrame(m_frameTime);
        Engine.SetTouches();
        Engine.RunFrame(m_frameTime);
    }

    public static bool Shown(GameObject p_object)
    {
        // An object with no renderer counts as hidden, and only the first renderer found on it or
        // under it is checked.
        MeshRenderer mr = p_object.GetComponentInChildren<MeshRenderer>();
        return mr != null && mr.enabled;
    }

    public GameObject Fe(MyScene.MyLayerState p_state)
    {
        foreach (GameObject fe in m_fe.m_fes)
        {
            // Returns the first element with that state, or null if none has it; ScreenPoint and
            // ClickButton then throw NullReferenceException.
            if (fe.GetComponent<MyStateData>().m_state == p_state) { return fe; }
        }
        return null;
    }

    public Vector3 ScreenPoint(MyScene.MyLayerState p_state) { return Camera.main.WorldToScreenPoint(Fe(p_state).transform.position); }

    public void ClickButton(MyScene.MyLayerState p_state)
    {
        Vector3 p = ScreenPoint(p_state);
        Click(p.x, p.y);
    }

    // the front-end elements shown, each button with the screen point a click must hit
    public List<string> ShownFe()
    {
        List<string> shown = new List<string>();
        foreach (GameObject fe in m_fe.m_fes)
        {
            MyScene.MyLayerState s = fe.GetComponent<MyStateData>().m_state;
            if (!Shown(fe)) { continue; }
            Vector3 p = ScreenPoint(s);
            // Buttons print as state@x,y with the pixels truncated, so a button at (120.7, 80.2)
            // prints as its state followed by @120,80; other elements print only their state.
            shown.Add(ButtonRect(s) == null ? s.ToString() : s + "@" + (int)p.x + "," + (int)p.y);
        }
        return shown;
    }

    public string PlayerSprite()
    {
        foreach (GameObject state in m_manager.m_states)
        {
            // Returns "none" when no state sprite is shown.
            if (Shown(state)) { return state.GetComponent<MyStateData>().m_state.ToString(); }
        }
        return "none";
    }

    /// <summary>
    /// Digit frames 1, 4 and 2 give 142; a digit matching no frame contributes -1 times its place
    /// value.
    /// </summary>
    public int Vitamins() { return 100 * ShownFrame(m_hud.m_vit_hun) + 10 * ShownFrame(m_hud.m_vit_ten) + ShownFrame(m_hud.m_vit_one); }
    /// <summary>
    /// A single digit, so the value read back is at most 9.
    /// </summary>
    public int Lives() { return ShownFrame(m_hud.m_lif_one); }

    public int Packs()
    {
        int packs = 0;
        foreach (GameObject pack in new GameObject[] { m_hud.m_pck_v1, m_hud.m_pck_v2, m_hud.m_pck_v3, m_hud.m_pck_v4, m_hud.m_pck_v5 })
        {
            // The result runs from 0 to 5.
            if (Shown(pack)) { packs++; }
        }
        return packs;
    }

    public string Screen()
    {
        Vector3 p = m_player.transform.position;
        // One line per call, such as "fe: … | player 4.0,1.0 RUN | vitamins 142 lives 3 packs 1";
        // the coordinates use the current culture's decimal mark.
        return "fe: " + string.Join(" ", ShownFe()) + " | player " + p.x.ToString("0.0") + "," + p.y.ToString("0.0") + " " + PlayerSprite() +
            " | vitamins " + Vitamins() + " lives " + Lives() + " packs " + Packs();
    }
}
