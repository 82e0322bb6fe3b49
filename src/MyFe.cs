/*
 * Runs a front-end menu built from world-space objects: each object in m_fes carries a MyStateData
 * state, and ShowFe turns on the MeshRenderers whose state name begins with the current screen's
 * name, apart from a set of exceptions. OnGUI places invisible GUI buttons over that artwork,
 * using Rects projected from world space once. Button handlers change m_screen through
 * SetScreenState and broadcast messages such as OnSetLevel, OnRestartGame and OnUnPauseGame. While
 * the screen is WIN, Update keeps starting AnimateStars, which reveals up to m_star stars with fan
 * effects. m_screen, m_level and m_player_paused drive both the visuals and the buttons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MyFe : MonoBehaviour
{
  /// <summary>
  /// Menu artwork; every entry must have a MyStateData component, because each loop reads its
  /// m_state without a null check.
  /// </summary>
  public List<GameObject> m_fes;
  /// <summary>
  /// Fan effect objects; PlayFan moves and shows every entry whose state matches the one it is
  /// asked for.
  /// </summary>
  public List<GameObject> m_fans;

  /// <summary>
  /// With GUIStyle.none and empty text, the GUI buttons draw nothing and act only as click areas
  /// over the world-space artwork.
  /// </summary>
  public GUIStyle m_style = GUIStyle.none;

  /// <summary>
  /// World-space rectangles: x and y are the centre, and width and height are the size. ToGui
  /// projects them into GUI space. A zero width on m_LVL_EXT or m_PLY_EXT switches off that group
  /// of projected buttons.
  /// </summary>
  public Rect m_LVL_EXT;
  public Rect m_LVL_ON_V1;
  public Rect m_LVL_ON_V2;
  public Rect m_LVL_ON_V3;
  public Rect m_LVL_ON_V4;
  public Rect m_PLY_BCK;
  public Rect m_PLY_EXT;
  public Rect m_PLY_HLP;
  public Rect m_PLY_GO;
  public Rect m_PLY_CO;
  public Rect m_PLY_OPT;
  public Rect m_OPT_BCK;
  public Rect m_OPT_SND_V1;
  public Rect m_OPT_SND_V2;
  public Rect m_OPT_DIF_V1;
  public Rect m_OPT_DIF_V2;
  public Rect m_OPT_DIF_V3;
  public Rect m_HLP_BCK;
  public Rect m_WIN_BCK;
  public Rect m_WIN_LVL_V2;
  public Rect m_WIN_LVL_V3;
  public Rect m_WIN_LVL_V4;
  public Rect m_LOS_AGN;
  public Rect m_LOS_BCK;
  public Rect m_LOS_EXT;

  /// <summary>
  /// Projected button rects are built only once, on the first OnGUI call after the screen leaves
  /// NA.
  /// </summary>
  private bool m_gui_init = true;
  private Rect m_gui_LVL_EXT;
  private Rect m_gui_PLY_EXT;
  private Rect m_gui_LOS_EXT;
  private Rect m_gui_LVL_ON_V1;
  private Rect m_gui_LVL_ON_V2;
  private Rect m_gui_LVL_ON_V3;
  private Rect m_gui_LVL_ON_V4;
  private Rect m_gui_PLY_BCK;
  private Rect m_gui_PLY_HLP;
  private Rect m_gui_PLY_GO;
  private Rect m_gui_PLY_CO;
  private Rect m_gui_PLY_OPT;
  private Rect m_gui_OPT_BCK;
  private Rect m_gui_OPT_SND_V1;
  private Rect m_gui_OPT_SND_V2;
  private Rect m_gui_OPT_DIF_V1;
  private Rect m_gui_OPT_DIF_V2;
  private Rect m_gui_OPT_DIF_V3;
  private Rect m_gui_HLP_BCK;
  private Rect m_gui_WIN_BCK;
  private Rect m_gui_WIN_LVL_V2;
  private Rect m_gui_WIN_LVL_V3;
  private Rect m_gui_WIN_LVL_V4;
  private Rect m_gui_LOS_AGN;
  private Rect m_gui_LOS_BCK;
  private string m_gui_txt;

  private bool m_music_on = true;
  private bool m_sound_on = true;

  private int m_difficulty;

  /// <summary>
  /// The highest star already revealed in the current WIN screen. It is reset to 0 when WIN is
  /// entered, so each star is revealed at most once even though AnimateStars is restarted every
  /// frame.
  /// </summary>
  private int m_playingStar;
  /// <summary>
  /// Number of stars earned, from 0 to 3; star n is shown only when this is at least n.
  /// </summary>
  private int m_star ;

  private int m_level ;
  /// <summary>
  /// Highest selectable level index, zero-based. With 3, all four level buttons are shown and
  /// clickable.
  /// </summary>
  private int m_max_level = 3;

  /// <summary>
  /// The current screen. ShowFe writes it, and both OnGUI and Update branch on it.
  /// </summary>
  private MyScene.MyLayerState m_screen;
  /// <summary>
  /// Decides whether the PLY screen offers the continue button (PLY_CO) or the go button (PLY_GO),
  /// both in ShowFe and in OnGUI.
  /// </summary>
  private bool m_player_paused;

  public bool GetMusicOn() { return m_music_on; }
  public bool GetSoundOn() { return m_sound_on; }
  public int GetDifficulty() { return m_difficulty; }

  public void SetStar(int p_star) { m_star = p_star; }

  /// <summary>
  /// Receiver for the OnSetLevel broadcast; this component gets its own m_level this way too.
  /// </summary>
  void OnSetLevel(int p_level) { m_level = p_level ; }
  /// <summary>
  /// Sends OnSetLevel to every active GameObject and all of its children. An object nested under n
  /// ancestors therefore receives it n+1 times, so receivers must tolerate repeated calls with the
  /// same value.
  /// </summary>
  void SetLevel(int p_level)
  {
    // tell everyone
    UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
    foreach (GameObject go in all) 
    {
      go.BroadcastMessage("OnSetLevel", p_level, (SendMessageOptions.DontRequireReceiver));
    }
  }
  
  public void SetScreenState(MyScene.MyLayerState p_screen)
  {
    // if no external (android hardware controls), 
    // then skip screen events ...
    if (p_screen == MyScene.MyLayerState.LVL)
    {
      // A zero-width level-exit rect means no level-select buttons are ever projected (OnGUI runs
      // the same test), so a request for LVL goes to PLY instead.
      if (m_LVL_EXT.width == 0.0f)
      {
        p_screen = MyScene.MyLayerState.PLY;
      }
    }
    
      
    ShowFe(p_screen);
  }
  /// <summary>
  /// The pause flag is set before the screen change, so ShowFe shows PLY_CO rather than PLY_GO. If
  /// the screen is already PLY, ShowFe returns early and the visuals are not refreshed.
  /// </summary>
  void OnPausePlayer() { m_player_paused = true; SetScreenState(MyScene.MyLayerState.PLY); }

  /// <summary>
  /// Broadcasts to every object in the scene, like SetLevel, and then clears the pause flag. The
  /// next PLY screen therefore offers the go button again.
  /// </summary>
  private void UnPauseAll() 
  {
    // tell everyone
    UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
    foreach (GameObject go in all) 
    {
      go.BroadcastMessage("OnUnPauseGame", (SendMessageOptions.DontRequireReceiver));
      go.BroadcastMessage("OnUnPausePlayer", (SendMessageOptions.DontRequireReceiver));
    }
    m_player_paused = false;
  }
  /// <summary>
  /// RestartGame, ExitGame and MusicOn reach only this GameObject and its children, unlike SetLevel
  /// and UnPauseAll, which reach every object.
  /// </summary>
  private void RestartGame()
  {
    BroadcastMessage("OnRestartGame", (SendMessageOptions.DontRequireReceiver));
  }
  private void ExitGame()
  {
    BroadcastMessage("OnExitGame", (SendMessageOptions.DontRequireReceiver));
  }
  private void MusicOn()
  {
    BroadcastMessage("OnMusicOn", (SendMessageOptions.DontRequireReceiver));
  }
  
  /// <summary>
  /// Sets every non-looping AudioSource in the scene to full volume or to silence, according to
  /// m_sound_on. Looping sources keep their volume.
  /// </summary>
  private void SoundOn()
  {
    // tell everyone
    UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
    foreach (GameObject go in all) 
    {
      AudioSource[] audioSources = go.GetComponentsInChildren<AudioSource>();
      if (audioSources != null)
      {
        foreach (AudioSource audioSource in audioSources)
        {
          if (!audioSource.loop)
          {
            if (m_sound_on)
            {
              audioSource.volume = 1.0f;
            }
            else
            {
              audioSource.volume = 0.0f;
            }
          }
        }
      }
    }
  }
  
  /// <summary>
  /// Plays the first AudioSource found on the main camera's object or its children; nothing happens
  /// if it has none.
  /// </summary>
  private void PlayClick()
  {
    PlaySound(Camera.main.gameObject);
  }
  
  private void PlaySound(GameObject go)
  {
    AudioSource audio = go.GetComponentInChildren<AudioSource>();
    if (audio != null)
    {
      audio.Play();
    }
  }

  /// <summary>
  /// Moves each fan whose state is p_state to the x and y of p_triggerPos, keeping the fan's own z
  /// for depth. It then restarts the fan's texture animation, shows it and plays its sound.
  /// </summary>
  private void PlayFan(Vector3 p_triggerPos, MyScene.MyLayerState p_state)
  {
    // move closer to button
    if (m_fans != null)
    {
      MyStateData feState;
      MeshRenderer mr;
      foreach (GameObject fe_go in m_fans)
      {
        feState = fe_go.GetComponent<MyStateData>();
        if (feState.m_state == p_state)
        {
          Vector3 p = Vector3.zero;
          p.x = p_triggerPos.x;
          p.y = p_triggerPos.y;
          p.z = fe_go.transform.position.z;
          fe_go.transform.position = p;
          
          // make ignitor fan anim
          MyAnimatedTexture anim = fe_go.GetComponentInChildren<MyAnimatedTexture>();
          if (anim != null)
          {
            // Reset comes before enabling, so the animation starts from its beginning each time a
            // star triggers it.
            anim.Reset();
            anim.enabled = true;
          }
          else
          {
            Debug.LogWarning("No AnimTexture for " + fe_go.name);
          }
          
          // turn on fan
          mr = fe_go.GetComponentInChildren<MeshRenderer>();
          if (mr != null)
          {
            mr.enabled = true;
          }
          else
          {
            Debug.LogWarning("No MeshRenderer for " + fe_go.name);
          }

          PlaySound(fe_go);
        }
      }
    }
  }
  
  private void ShowStar1()
  {
    ShowElement(MyScene.MyLayerState.WIN_STR_V1);
  }
  
  private void ShowStar2()
  {
    ShowElement(MyScene.MyLayerState.WIN_STR_V2);
  }
  
  private void ShowStar3()
  {
    ShowElement(MyScene.MyLayerState.WIN_STR_V3);
  }
  
  /// <summary>
  /// Turns on every m_fes entry whose state equals p_elementToShow exactly; it never turns anything
  /// off.
  /// </summary>
  private void ShowElement(MyScene.MyLayerState p_elementToShow)
  {
    if (m_fes != null)
    {
      MyStateData feState;
      MeshRenderer mr;
      foreach (GameObject fe_go in m_fes)
      {
        feState = fe_go.GetComponent<MyStateData>();
        if (feState.m_state == p_elementToShow)
        {
          // turn on 
          mr = fe_go.GetComponentInChildren<MeshRenderer>();
          if (mr != null)
          {
            mr.enabled = true;
          }
          else
          {
            Debug.LogWarning("No MeshRenderer for " + fe_go.name);
          }
        }
      }
    }
  }
  
  /// <summary>
  /// Walks the three star elements in m_fes order. For each star earned and not yet revealed, it
  /// shows the star after 0.5 s and fires the WIN_V1 fans at the star's position. It waits 1 s
  /// after every star element, whether or not that star was revealed.
  /// </summary>
  public IEnumerator AnimateStars()
  {
    // scan for win screen elements
    if (m_fes != null)
    {
      MyStateData feState;
      foreach (GameObject fe_go in m_fes)
      {
        feState = fe_go.GetComponent<MyStateData>();
        if (feState.m_state == MyScene.MyLayerState.WIN_STR_V1 ||
            feState.m_state == MyScene.MyLayerState.WIN_STR_V2 ||
            feState.m_state == MyScene.MyLayerState.WIN_STR_V3)
        {
          // These checks rely on the star elements appearing in m_fes in V1, V2, V3 order. Once
          // m_playingStar is raised to a higher star, the lower stars can no longer pass. For
          // example, with m_star = 2 and V2 listed first, star 1 is never shown.
          if (feState.m_state == MyScene.MyLayerState.WIN_STR_V1 && m_star >= 1 && m_playingStar < 1)
          {
            m_playingStar = 1;
            Invoke("ShowStar1", 0.5f);
            PlayFan(fe_go.transform.position, MyScene.MyLayerState.WIN_V1);
          }
          else if (feState.m_state == MyScene.MyLayerState.WIN_STR_V2 && m_star >= 2 && m_playingStar < 2)
          {
            m_playingStar = 2;
            Invoke("ShowStar2", 0.5f);
            PlayFan(fe_go.transform.position, MyScene.MyLayerState.WIN_V1);
          }
          else if (feState.m_state == MyScene.MyLayerState.WIN_STR_V3 && m_star >= 3 && m_playingStar < 3)
          {
            m_playingStar = 3;
            Invoke("ShowStar3", 0.5f);
            PlayFan(fe_go.transform.position, MyScene.MyLayerState.WIN_V1);
          }
          
          yield return new WaitForSeconds(1.0f); // ANIM WAIT TIMER 
        }
      }
    }
  }
  
  /// <summary>
  /// Recomputes the visibility of all artwork for p_screen. Requesting the current screen again
  /// does nothing, so visuals that depend on m_level, m_player_paused or the options change only
  /// when the screen actually changes.
  /// </summary>
  private void ShowFe(MyScene.MyLayerState p_screen)
  {
    // optimize
    if (p_screen == m_screen) { return; }
    
    // save state
    m_screen = p_screen;
    
    // update fe
    string s = p_screen.ToString();
    if (m_fes != null)
    {
      MyStateData feState;
      MeshRenderer mr;
      foreach (GameObject fe_go in m_fes)
      {
        feState = fe_go.GetComponent<MyStateData>();

        bool exception = false;
        
        // Star and fan-trigger elements stay hidden here; AnimateStars reveals them over time
        // instead.
        if (feState.m_state == MyScene.MyLayerState.WIN_STR_V1) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.WIN_STR_V2) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.WIN_STR_V3) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.WIN_V1) { exception = true; }

        // Level buttons above m_max_level are always hidden. For example, m_max_level = 1 hides
        // the V3 and V4 on and off elements.
        if (m_max_level < 0)
        {
          if (feState.m_state == MyScene.MyLayerState.LVL_ON_V1) { exception = true; }
          if (feState.m_state == MyScene.MyLayerState.LVL_OFF_V1) { exception = true; }
        }

        if (m_max_level < 1)
        {
          if (feState.m_state == MyScene.MyLayerState.LVL_ON_V2) { exception = true; }
          if (feState.m_state == MyScene.MyLayerState.LVL_OFF_V2) { exception = true; }
        }
        
        if (m_max_level < 2)
        {
          if (feState.m_state == MyScene.MyLayerState.LVL_ON_V3) { exception = true; }
          if (feState.m_state == MyScene.MyLayerState.LVL_OFF_V3) { exception = true; }
        }
        
        if (m_max_level < 3)
        {
          if (feState.m_state == MyScene.MyLayerState.LVL_ON_V4) { exception = true; }
          if (feState.m_state == MyScene.MyLayerState.LVL_OFF_V4) { exception = true; }
        }

        // Help and play artwork is per level: V1 goes with m_level 0 and V4 with m_level 3, so
        // only the current level's version can show.
        if (feState.m_state == MyScene.MyLayerState.HLP_V1 && m_level != 0) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.HLP_V2 && m_level != 1) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.HLP_V3 && m_level != 2) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.HLP_V4 && m_level != 3) { exception = true; }
        
        if (feState.m_state == MyScene.MyLayerState.PLY_BAS_V1 && m_level != 0) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.PLY_TXT_V1 && m_level != 0) { exception = true; }
         
        if (feState.m_state == MyScene.MyLayerState.PLY_BAS_V2 && m_level != 1) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.PLY_TXT_V2 && m_level != 1) { exception = true; }
        
        if (feState.m_state == MyScene.MyLayerState.PLY_BAS_V3 && m_level != 2) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.PLY_TXT_V3 && m_level != 2) { exception = true; }
         
        if (feState.m_state == MyScene.MyLayerState.PLY_BAS_V4 && m_level != 3) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.PLY_TXT_V4 && m_level != 3) { exception = true; }
        
        // The next-level buttons start hidden; the WIN block after the loop enables only the one
        // that belongs to the current level.
        if (feState.m_state == MyScene.MyLayerState.WIN_LVL_V2) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.WIN_LVL_V3) { exception = true; }
        if (feState.m_state == MyScene.MyLayerState.WIN_LVL_V4) { exception = true; }

        // Hides the PLY button that OnGUI will not offer, so the artwork matches the clickable
        // area.
        if (m_player_paused)
        {
          if (feState.m_state == MyScene.MyLayerState.PLY_GO) { exception = true; }
        }
        else
        {
          if (feState.m_state == MyScene.MyLayerState.PLY_CO) { exception = true; }
        }

        string states = feState.m_state.ToString();
        // Prefix match on enum names. The screen PLY matches PLY_GO and PLY_BAS_V1, and OPT
        // matches OPT_SND_V1 and OPT_DIF_V2. Every element that does not match, or is excepted, is
        // turned off.
        if (states.IndexOf(s) == 0 && !exception)
        {
          // turn on 
          mr = fe_go.GetComponentInChildren<MeshRenderer>();
          if (mr != null)
          {
            mr.enabled = true;
          }
          else
          {
            Debug.LogWarning("No MeshRenderer for " + fe_go.name);
          }
        }
        else
        {
          // turn off
          mr = fe_go.GetComponentInChildren<MeshRenderer>();
          if (mr != null)
          {
            mr.enabled = false;
          }
          else
          {
            Debug.LogWarning("No MeshRenderer for " + fe_go.name);
          }
        }
      }
      
      // Resets the star progress for a new win. Levels 0 to 2 get the button to the next level;
      // level 3 gets none.
      if (p_screen == MyScene.MyLayerState.WIN)
      {
        m_playingStar = 0;
        
        // enable the right button to proceed
        if (m_level == 0)
        {
          Btn(MyScene.MyLayerState.WIN_LVL_V2, true);
        }
        else if (m_level == 1)
        {
          Btn(MyScene.MyLayerState.WIN_LVL_V3, true);
        }
        else if (m_level == 2)
        {
          Btn(MyScene.MyLayerState.WIN_LVL_V4, true);
        }
      }
      
      // Sound buttons were switched on by the prefix match, so they need turning off only when
      // their option is off. Exactly one difficulty button is lit for m_difficulty 0 to 2; any
      // other value leaves all three on.
      if (p_screen == MyScene.MyLayerState.OPT)
      {
        // set sound btns
        if (!m_sound_on)
        {
          Btn(MyScene.MyLayerState.OPT_SND_V1, false);
        }
        if (!m_music_on)
        {
          Btn(MyScene.MyLayerState.OPT_SND_V2, false);
        }
        
        // set difficulty btns
        if (m_difficulty == 0)
        {
          Btn(MyScene.MyLayerState.OPT_DIF_V1, true);
          Btn(MyScene.MyLayerState.OPT_DIF_V2, false);
          Btn(MyScene.MyLayerState.OPT_DIF_V3, false);
        }
        else if (m_difficulty == 1)
        {
          Btn(MyScene.MyLayerState.OPT_DIF_V1, false);
          Btn(MyScene.MyLayerState.OPT_DIF_V2, true);
          Btn(MyScene.MyLayerState.OPT_DIF_V3, false);
        }
        else if (m_difficulty == 2)
        {
          Btn(MyScene.MyLayerState.OPT_DIF_V1, false);
          Btn(MyScene.MyLayerState.OPT_DIF_V2, false);
          Btn(MyScene.MyLayerState.OPT_DIF_V3, true);
        }
      }
    }
  }
  
  /// <summary>
  /// Shows or hides every m_fes entry whose state equals p_btn exactly.
  /// </summary>
  private void Btn(MyScene.MyLayerState p_btn, bool enable)
  {
    // update fe
    if (m_fes != null)
    {
      MyStateData feState;
      MeshRenderer mr;
      foreach (GameObject fe_go in m_fes)
      {
        feState = fe_go.GetComponent<MyStateData>();
        if (feState.m_state == p_btn)
        {
          // turn on 
          mr = fe_go.GetComponentInChildren<MeshRenderer>();
          if (mr != null)
          {
            mr.enabled = enable;
          }
          else
          {
            Debug.LogWarning("No MeshRenderer for " + fe_go.name);
          }
        }
      }
    }
  }

  /// <summary>
  /// Projects a world-space rect, centred at (x, y), into a GUI rect through the main camera, at
  /// this object's z. Example: (0,0) with size 1×1 gets the fixed offsets, giving corners
  /// (-0.175,-0.025) and (0.825,0.975), and both corners are projected.
  /// </summary>
  private Rect ToGui(Rect p_wrld) 
  {
    float hudx = 0.325f;
    float hudy = 0.475f;
    Vector3 vecClip_s = new Vector3(p_wrld.x + hudx - 0.5f * p_wrld.width, 
                                    p_wrld.y + hudy - 0.5f * p_wrld.height, 
                                    transform.position.z);
    Vector3 vecClip_e = new Vector3(p_wrld.x + hudx + 0.5f * p_wrld.width, 
                                    p_wrld.y + hudy + 0.5f * p_wrld.height, 
                                    transform.position.z);
    Vector3 vecOut_s = Camera.main.WorldToScreenPoint(vecClip_s);
    Vector3 vecOut_e = Camera.main.WorldToScreenPoint(vecClip_e);
    Vector2 tmp_s = GUIUtility.ScreenToGUIPoint(vecOut_s);
    Vector2 tmp_e = GUIUtility.ScreenToGUIPoint(vecOut_e);
    // Screen y grows upward but GUI y grows downward. The top edge is therefore Screen.height
    // minus the upper corner's y, and the height is the difference of the two y values.
    return new Rect(tmp_s.x, Screen.height - tmp_e.y, tmp_e.x - tmp_s.x, tmp_e.y - tmp_s.y);
  }

  /// <summary>
  /// Starts a new AnimateStars coroutine every frame while on WIN; m_playingStar stops the stars
  /// from being triggered again.
  /// </summary>
  void Update()
  {
    if (m_screen == MyScene.MyLayerState.WIN)
    {
      StartCoroutine("AnimateStars");
    }
  }
        
  void OnGUI() 
  {
    // Turns off the GUI layout pass, since every button uses an explicit Rect.
    useGUILayout = false;

    // The projection uses the camera and transform positions at this moment; later movement does
    // not update the rects.
    if (m_screen != MyScene.MyLayerState.NA && m_gui_init)
    {
      m_gui_init = false;

      // The LVL group and the PLY group are enabled independently by the width of their exit rect.
      if (m_LVL_EXT.width > 0.0f)
      {
        m_gui_LVL_EXT = ToGui(m_LVL_EXT);
        
        m_gui_LVL_ON_V1 = ToGui(m_LVL_ON_V1);
        m_gui_LVL_ON_V2 = ToGui(m_LVL_ON_V2);
        m_gui_LVL_ON_V3 = ToGui(m_LVL_ON_V3);
        m_gui_LVL_ON_V4 = ToGui(m_LVL_ON_V4);
      }

      if (m_PLY_EXT.width > 0.0f)
      {
        m_gui_PLY_BCK = ToGui(m_PLY_BCK);
        m_gui_PLY_EXT = ToGui(m_PLY_EXT);
        m_gui_PLY_HLP = ToGui(m_PLY_HLP);
        m_gui_PLY_GO = ToGui(m_PLY_GO);
        m_gui_PLY_CO = ToGui(m_PLY_CO);
        m_gui_PLY_OPT = ToGui(m_PLY_OPT);

        m_gui_OPT_BCK = ToGui(m_OPT_BCK);
        m_gui_OPT_SND_V1 = ToGui(m_OPT_SND_V1);
        m_gui_OPT_SND_V2 = ToGui(m_OPT_SND_V2);
        m_gui_OPT_DIF_V1 = ToGui(m_OPT_DIF_V1);
        m_gui_OPT_DIF_V2 = ToGui(m_OPT_DIF_V2);
        m_gui_OPT_DIF_V3 = ToGui(m_OPT_DIF_V3);

        m_gui_HLP_BCK = ToGui(m_HLP_BCK);

        m_gui_WIN_BCK = ToGui(m_WIN_BCK);
        m_gui_WIN_LVL_V2 = ToGui(m_WIN_LVL_V2);
        m_gui_WIN_LVL_V3 = ToGui(m_WIN_LVL_V3);
        m_gui_WIN_LVL_V4 = ToGui(m_WIN_LVL_V4);

        m_gui_LOS_AGN = ToGui(m_LOS_AGN);
        m_gui_LOS_BCK = ToGui(m_LOS_BCK);
        m_gui_LOS_EXT = ToGui(m_LOS_EXT);

        // Empty text combined with the none style keeps the buttons invisible over the artwork.
        m_gui_txt = string.Empty;
      }
      else
      {
        // not being used
        m_gui_PLY_EXT = new Rect(10, 200, 60, 50);
        // Fallback: fixed, visible "[ BUTTON ]" rects for a few actions only. The other rects stay
        // zero-sized, so their buttons cannot be clicked.
        m_gui_PLY_GO = new Rect(80, 200, 60, 50);
        m_gui_PLY_CO = new Rect(80, 200, 60, 50);
        m_gui_WIN_BCK = new Rect(10, 200, 60, 50);
        m_gui_LOS_BCK = new Rect(10, 200, 60, 50);
        m_gui_txt = "[ BUTTON ]";
      }
    }
    
    if (m_screen == MyScene.MyLayerState.LVL)
    {
      // level select
      if (m_max_level >= 0 && GUI.Button(m_gui_LVL_ON_V1, m_gui_txt, m_style)) 
      {
        PlayClick();
        // The level is set before the screen change, so ShowFe already sees the new m_level when
        // it picks the per-level PLY artwork.
        SetLevel(0);
        SetScreenState(MyScene.MyLayerState.PLY);
      }
      if (m_max_level >= 1 && GUI.Button(m_gui_LVL_ON_V2, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetLevel(1);
        SetScreenState(MyScene.MyLayerState.PLY);
      }
      if (m_max_level >= 2 && GUI.Button(m_gui_LVL_ON_V3, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetLevel(2);
        SetScreenState(MyScene.MyLayerState.PLY);
      }
      if (m_max_level >= 3 && GUI.Button(m_gui_LVL_ON_V4, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetLevel(3);
        SetScreenState(MyScene.MyLayerState.PLY);
      }
      if (GUI.Button(m_gui_LVL_EXT, m_gui_txt, m_style)) 
      {
        PlayClick();
        ExitGame();
      }
    }
    
    if (m_screen == MyScene.MyLayerState.PLY) 
    {
      // play black
      if (GUI.Button(m_gui_PLY_BCK, m_gui_txt, m_style)) 
      {
        PlayClick();
        // The pause is cleared before leaving, so returning to PLY later offers go instead of
        // continue.
        m_player_paused = false;
        SetScreenState(MyScene.MyLayerState.LVL);
      }
      // play opt
      if (GUI.Button(m_gui_PLY_OPT, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetScreenState(MyScene.MyLayerState.OPT);
      }
      // play cont
      if (m_player_paused)
      {
        // play continue
        if (GUI.Button(m_gui_PLY_CO, m_gui_txt, m_style)) 
        {
          PlayClick();
          UnPauseAll();
          // The NA screen draws no buttons and hides all artwork whose state name does not start
          // with NA.
          SetScreenState(MyScene.MyLayerState.NA);
        }
      }
      else
      {
        // play go 
        if (GUI.Button(m_gui_PLY_GO, m_gui_txt, m_style)) 
        {
          PlayClick();
          RestartGame();
          UnPauseAll();
          SetScreenState(MyScene.MyLayerState.NA);
        }
      }
      // play hlp
      if (GUI.Button(m_gui_PLY_HLP, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetScreenState(MyScene.MyLayerState.HLP);
      }
      // play ext
      if (GUI.Button(m_gui_PLY_EXT, m_gui_txt, m_style)) 
      {
        PlayClick();
        ExitGame();
      }
    }
    
    if (m_screen == MyScene.MyLayerState.OPT) 
    {
      // opt black
      if (GUI.Button(m_gui_OPT_BCK, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetScreenState(MyScene.MyLayerState.PLY);
      }
      // opt 1
      if (GUI.Button(m_gui_OPT_SND_V1, m_gui_txt, m_style)) 
      {
        // The sound is toggled before the click, so the click plays only when sound is being
        // turned on.
        m_sound_on = !m_sound_on;
        if (m_sound_on){PlayClick(); }
        Btn(MyScene.MyLayerState.OPT_SND_V1, m_sound_on);
        SoundOn();
      }
      // opt 2
      if (GUI.Button(m_gui_OPT_SND_V2, m_gui_txt, m_style)) 
      {
        PlayClick();
        m_music_on = !m_music_on;
        Btn(MyScene.MyLayerState.OPT_SND_V2, m_music_on);
        // Only the MusicOn message is sent here; any volume handling belongs to its receivers.
        MusicOn();
      }
      // opt dif 1
      if (GUI.Button(m_gui_OPT_DIF_V1, m_gui_txt, m_style)) 
      {
        PlayClick();
        m_difficulty = 0;
        Btn(MyScene.MyLayerState.OPT_DIF_V1, true);
        Btn(MyScene.MyLayerState.OPT_DIF_V2, false);
        Btn(MyScene.MyLayerState.OPT_DIF_V3, false);
      }
      // opt dif 2
      if (GUI.Button(m_gui_OPT_DIF_V2, m_gui_txt, m_style)) 
      {
        PlayClick();
        m_difficulty = 1;
        Btn(MyScene.MyLayerState.OPT_DIF_V1, false);
        Btn(MyScene.MyLayerState.OPT_DIF_V2, true);
        Btn(MyScene.MyLayerState.OPT_DIF_V3, false);
      }
      // opt dif 3
      if (GUI.Button(m_gui_OPT_DIF_V3, m_gui_txt, m_style)) 
      {
        PlayClick();
        m_difficulty = 2;
        Btn(MyScene.MyLayerState.OPT_DIF_V1, false);
        Btn(MyScene.MyLayerState.OPT_DIF_V2, false);
        Btn(MyScene.MyLayerState.OPT_DIF_V3, true);
      }
    }
    
    if (m_screen == MyScene.MyLayerState.HLP) 
    {
      // hlp black
      if (GUI.Button(m_gui_HLP_BCK, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetScreenState(MyScene.MyLayerState.PLY);
      }
    }
    
    if (m_screen == MyScene.MyLayerState.LOS) 
    {
      // LOS AGN
      if (GUI.Button(m_gui_LOS_AGN, m_gui_txt, m_style)) 
      {
        PlayClick();
        RestartGame();
        UnPauseAll();
        SetScreenState(MyScene.MyLayerState.NA);
      }
      // LOS BCK
      if (GUI.Button(m_gui_LOS_BCK, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetScreenState(MyScene.MyLayerState.PLY);
      }
      // LOS EXT
      if (GUI.Button(m_gui_LOS_EXT, m_gui_txt, m_style)) 
      {
        PlayClick();
        ExitGame();
      }
    }
    
    if (m_screen == MyScene.MyLayerState.WIN) 
    {
      // win back
      if (GUI.Button(m_gui_WIN_BCK, m_gui_txt, m_style)) 
      {
        PlayClick();
        SetScreenState(MyScene.MyLayerState.LVL);
      }
      // win advance
      if (m_level == 0)
      {
        if (GUI.Button(m_gui_WIN_LVL_V2, m_gui_txt, m_style)) 
        {
          PlayClick();
          SetLevel(1);
          RestartGame();
          UnPauseAll();
          SetScreenState(MyScene.MyLayerState.NA);
        }
      }
      else if (m_level == 1)
      {
        if (GUI.Button(m_gui_WIN_LVL_V3, m_gui_txt, m_style)) 
        {
          PlayClick();
          SetLevel(2);
          RestartGame();
          UnPauseAll();
          SetScreenState(MyScene.MyLayerState.NA);
        }
      }
      else if (m_level == 2)
      {
        if (GUI.Button(m_gui_WIN_LVL_V4, m_gui_txt, m_style)) 
        {
          PlayClick();
          SetLevel(3);
          RestartGame();
          UnPauseAll();
          SetScreenState(MyScene.MyLayerState.NA);
        }
      }
    }
  }
}
