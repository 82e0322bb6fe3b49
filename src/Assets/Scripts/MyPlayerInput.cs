/*
 * Turns touches and left mouse presses into tap and hold queries polled by the player controller,
 * and pauses the game when a press lands in the top-right corner region, 15% of the width by 20%
 * of the height. Touched reports only a press that began this frame and records a screen side;
 * Touching reports any held press. Both return false while m_ignore is set: Start and OnPauseGame
 * set it, and Reset(false) or OnUnPauseGame clear it.
 */
using System;
using UnityEngine;

public class MyPlayerInput : MonoBehaviour
{
    private bool m_touched = false;

    /// <summary>
    /// For touches, 0 is the left half and 1 the right half; mouse clicks alternate it.
    /// </summary>
    private int m_side = 0;

    private bool m_game_paused = false;

    private bool m_ignore = true;

    /// <summary>
    /// On a 1000x800 screen, a press at (900, 700) is 100 from the right edge (under 150) and 100
    /// from the top (under 160), so it pauses.
    /// </summary>
    private float m_pause_x = 0.15f;

    private float m_pause_y = 0.2f;

    public int GetSide()
    {
        return this.m_side;
    }

    private void OnPauseGame()
    {
        this.Reset(true);
        this.m_game_paused = true;
    }

    private void OnUnPauseGame()
    {
        this.Reset(false);
        this.m_game_paused = false;
    }

    /// <summary>
    /// The guard prevents repeated broadcasts until Reset clears m_game_paused; each message also
    /// reaches the object's children.
    /// </summary>
    private void PausePlayer()
    {
        if (!this.m_game_paused)
        {
            this.m_game_paused = true;
            UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
            for (int i = 0; i < all.Length; i++)
            {
                GameObject go = (GameObject)all[i];
                go.BroadcastMessage("OnPauseGame", SendMessageOptions.DontRequireReceiver);
                go.BroadcastMessage("OnPausePlayer", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void Reset(bool p_ignore)
    {
        // Clears Unity's input axes so a press held over a reset is not seen again.
        Input.ResetInputAxes();
        this.m_ignore = p_ignore;
        this.m_touched = false;
        this.m_game_paused = false;
        this.m_side = 0;
    }

    private void Start()
    {
        this.Reset(true);
    }

    public bool Touched()
    {
        if (!this.m_touched && !this.m_ignore)
        {
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                if (this.m_pause_x * Screen.width > Screen.width - Input.touches[0].position.x && this.m_pause_y * Screen.height > Screen.height - Input.touches[0].position.y)
                {
                    this.PausePlayer();
                    this.m_side = 0;
                }
                else
                {
                    // Scales x to 0 or 1: x = 700 on a width of 1000 gives (int)1.4 = 1.
                    this.m_side = (int)(2f * Input.touches[0].position.x / Screen.width);
                    this.m_touched = true;
                    return this.m_touched;
                }
            }
            if (Input.GetMouseButtonDown(0))
            {
                if (this.m_pause_x * Screen.width > Screen.width - Input.mousePosition.x && this.m_pause_y * Screen.height > Screen.height - Input.mousePosition.y)
                {
                    this.PausePlayer();
                    this.m_side = 0;
                }
                else
                {
                    // The mouse has no side mapping, so each click alternates between 0 and 1.
                    this.m_side = 1 - this.m_side;
                    this.m_touched = true;
                    return this.m_touched;
                }
            }
        }
        this.m_touched = false;
        return this.m_touched;
    }

    public bool Touching()
    {
        if (!this.m_ignore)
        {
            if (Input.touchCount > 0)
            {
                if (this.m_pause_x * Screen.width > Screen.width - Input.touches[0].position.x && this.m_pause_y * Screen.height > Screen.height - Input.touches[0].position.y)
                {
                    this.PausePlayer();
                }
                else
                {
                    this.m_touched = true;
                    return this.m_touched;
                }
            }
            if (Input.GetMouseButton(0))
            {
                if (this.m_pause_x * Screen.width > Screen.width - Input.mousePosition.x && this.m_pause_y * Screen.height > Screen.height - Input.mousePosition.y)
                {
                    this.PausePlayer();
                }
                else
                {
                    this.m_touched = true;
                    return this.m_touched;
                }
            }
        }
        this.m_touched = false;
        return this.m_touched;
    }
}
