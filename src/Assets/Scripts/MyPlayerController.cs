/*
 * Drives the player character each frame. Update turns taps from MyPlayerInput into a per-second
 * movement vector built from horizontal speed, jumps and gravity, runs ProcessTriggers against the
 * m_triggers list, and passes the result times deltaTime to MyPlayerPhysics.Move. Each trigger
 * carries MyStateData, and the nearest qualifying one decides a reaction such as turning,
 * stopping, storing a restart point or setting a mode flag. Other scripts poll the Is_ getters for
 * lasting modes and the ShouldDo_ methods, which clear their flag on read, for one-time events.
 * Delayed steps run through Invoke by method name, so those method names must not change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MyPlayerPhysics))]
[RequireComponent(typeof(MyPlayerInput))]
public class MyPlayerController : MonoBehaviour
{
    /// <summary>
    /// Subtracted as m_gravity * deltaTime from vertical velocity every frame, and twice more when
    /// the physics reports a rotated state.
    /// </summary>
    public float m_gravity = 60f;

    /// <summary>
    /// Magnitude of the cruising speed; SetTargetSpeed gives it the sign of the current direction.
    /// </summary>
    public float m_speed = 10f;

    /// <summary>
    /// Passed to MyUtils.IncrementTowards each frame when moving m_currentSpeed toward
    /// m_targetSpeed.
    /// </summary>
    public float m_acceleration = 30f;

    /// <summary>
    /// Vertical velocity set by a tap jump, scaled by m_jumpHeightMult except for a standing jump
    /// or a FLY launch.
    /// </summary>
    public float m_jumpHeight = 18f;

    /// <summary>
    /// Scanned by ProcessTriggers, GetClosestTrigger and Do_TEL; each entry is dereferenced and its
    /// MyStateData read without null checks, so both must exist. Consumed triggers are deactivated,
    /// and ResetTriggers reactivates them.
    /// </summary>
    public List<GameObject> m_triggers;

    /// <summary>
    /// Flipped only by GoLeft, GoRight and Do_PSH, which also flip the sign of both speeds.
    /// </summary>
    private bool m_goingLeft = false;

    /// <summary>
    /// Set when an STP attach is scheduled so the same stop is not scheduled again every frame;
    /// cleared by Stop_STP.
    /// </summary>
    private bool m_ignore_STP = false;

    /// <summary>
    /// True while the transform is parented to the STP trigger.
    /// </summary>
    private bool m_is_STP = false;

    /// <summary>
    /// Horizontal speed in units per second; its sign is the direction of travel.
    /// </summary>
    private float m_currentSpeed = 0f;

    /// <summary>
    /// Speed that m_currentSpeed is moved toward; zero means halted, and Update restores it from
    /// m_speed unless a special stop is active.
    /// </summary>
    private float m_targetSpeed = 0f;

    private MyPlayerInput m_playerInput = null;

    private MyPlayerPhysics m_playerPhysics = null;

    /// <summary>
    /// Sample index chosen at a POW trigger: 0 by default, 1 for two fixed x windows.
    /// </summary>
    private int m_audioSampleNum = 0;

    /// <summary>
    /// Set by OnWillDie; stops a pending Start_STP from parenting the player.
    /// </summary>
    private bool m_will_DIE = false;

    /// <summary>
    /// Picked up at a KEY trigger and spent at a PSH trigger; a DRP trigger also clears it.
    /// </summary>
    private bool m_has_KEY = false;

    private bool m_is_POW = false;

    private bool m_is_PSH = false;

    private bool m_is_BYC = false;

    private bool m_is_SKT = false;

    private bool m_is_SRF = false;

    private bool m_is_HEL = false;

    private bool m_is_GUN = false;

    private bool m_is_FIR = false;

    /// <summary>
    /// Set by a tap in FIR mode and cleared by Fire 0.6 s later; taps are ignored while it is set.
    /// </summary>
    private bool m_is_FIR_do = false;

    /// <summary>
    /// Counted by Finish_FIR_do(true); at three, Update ends FIR mode.
    /// </summary>
    private int m_FIR_hits = 0;

    private bool m_is_FIR_done = false;

    private bool m_is_HAM = false;

    private bool m_is_HIT = false;

    private bool m_is_FLY = false;

    private bool m_is_END = false;

    /// <summary>
    /// While set, Update does nothing at all.
    /// </summary>
    private bool m_game_paused = false;

    /// <summary>
    /// One-shot flag read through Is_DRP, which clears it.
    /// </summary>
    private bool m_is_DRP = false;

    /// <summary>
    /// DRP uses this radius of 3 instead of the reach of 1.5 used by most triggers.
    /// </summary>
    private float m_DRP_eps = 3f;

    /// <summary>
    /// The m_do_ flags below are one-shot requests set by ProcessTriggers and cleared by the
    /// matching ShouldDo_ call.
    /// </summary>
    private bool m_do_RES = false;

    private bool m_do_VIT = false;

    private bool m_do_SAR = false;

    private bool m_do_ANI = false;

    private bool m_do_SEM = false;

    private bool m_do_BUT = false;

    private bool m_do_TRS = false;

    /// <summary>
    /// Pending MyPckData number, or -1 when none is pending.
    /// </summary>
    private int m_do_PCK = -1;

    /// <summary>
    /// Reset to 1 at the start of every ProcessTriggers, and set to 1.5 near a JMP trigger. Because
    /// ProcessTriggers runs after the jump code in Update, a jump uses the value from the previous
    /// frame.
    /// </summary>
    private float m_jumpHeightMult = 1f;

    /// <summary>
    /// Stop trigger that Start_STP will attach to after its delay.
    /// </summary>
    private GameObject m_triggerGo_STP = null;

    /// <summary>
    /// Nearest qualifying trigger from the last ProcessTriggers; the Do_ methods and GetTriggerPos
    /// read it later.
    /// </summary>
    private GameObject m_triggerGo = null;

    /// <summary>
    /// Velocity per second. The y value carries over between frames and builds up gravity, while x
    /// is overwritten from m_currentSpeed every frame.
    /// </summary>
    private Vector2 m_amountToMove = Vector2.zero;

    /// <summary>
    /// Restart point recorded at a RES trigger; Reset(false) keeps it and Reset(true) zeroes it.
    /// </summary>
    private Vector2 m_RES_pos = Vector2.zero;

    private Vector2 m_triggerPos = Vector2.zero;

    public float GetCurrentSpeed()
    {
        return this.m_currentSpeed;
    }

    /// <summary>
    /// Treats speeds under 0.01 in either direction as stopped.
    /// </summary>
    public bool IsStopped()
    {
        return Mathf.Abs(this.m_currentSpeed) < 0.01f;
    }

    /// <summary>
    /// FLY and FIR zero the horizontal speed every frame and let ProcessTriggers pick triggers
    /// behind the player as well as ahead.
    /// </summary>
    private bool IsSpecialStop()
    {
        return this.m_is_FLY || this.m_is_FIR;
    }

    public bool IsGoingLeft()
    {
        return this.m_goingLeft;
    }

    public int GetAudioSampleNum()
    {
        return this.m_audioSampleNum;
    }

    public bool Is_POW()
    {
        return this.m_is_POW;
    }

    public bool Is_PSH()
    {
        return this.m_is_PSH;
    }

    public bool Is_BYC()
    {
        return this.m_is_BYC;
    }

    public bool Is_SKT()
    {
        return this.m_is_SKT;
    }

    public bool Is_SRF()
    {
        return this.m_is_SRF;
    }

    public bool Is_HEL()
    {
        return this.m_is_HEL;
    }

    public bool Is_GUN()
    {
        return this.m_is_GUN;
    }

    public bool Is_FIR()
    {
        return this.m_is_FIR;
    }

    public bool Is_FIR_do()
    {
        return this.m_is_FIR_do;
    }

    public bool Is_FIR_done()
    {
        return this.m_is_FIR_done;
    }

    /// <summary>
    /// Called by other code after a shot resolves. It clears the done flag and counts a hit, so the
    /// third hit makes Update leave FIR mode.
    /// </summary>
    public void Finish_FIR_do(bool p_hit)
    {
        this.m_is_FIR_done = false;
        if (p_hit)
        {
            this.m_FIR_hits++;
        }
    }

    public bool Is_HAM()
    {
        return this.m_is_HAM;
    }

    public bool Is_HIT()
    {
        return this.m_is_HIT;
    }

    public bool Is_FLY()
    {
        return this.m_is_FLY;
    }

    /// <summary>
    /// Received by message from the pause broadcast in MyPlayerInput.
    /// </summary>
    private void OnPauseGame()
    {
        if (!this.m_game_paused)
        {
            this.m_game_paused = true;
        }
    }

    private void OnUnPauseGame()
    {
        this.m_game_paused = false;
    }

    /// <summary>
    /// Drops the modes that hold the player up, detaches from any parent, and blocks a pending
    /// Start_STP from parenting again.
    /// </summary>
    private void OnWillDie()
    {
        this.m_is_SRF = false;
        this.m_is_HEL = false;
        this.m_is_STP = false;
        transform.parent = null;
        this.m_will_DIE = true;
    }

    /// <summary>
    /// Read-once: it returns true a single time for each DRP contact.
    /// </summary>
    public bool Is_DRP()
    {
        if (this.m_is_DRP)
        {
            this.m_is_DRP = false;
            return true;
        }
        return false;
    }

    public Vector2 GetRestart()
    {
        return this.m_RES_pos;
    }

    /// <summary>
    /// Read-once request: it returns true once after ProcessTriggers sets the flag, then false
    /// until it is set again. The other ShouldDo_ methods follow the same pattern.
    /// </summary>
    public bool ShouldDo_RES()
    {
        if (this.m_do_RES)
        {
            this.m_do_RES = false;
            return true;
        }
        return false;
    }

    public bool ShouldDo_VIT()
    {
        if (this.m_do_VIT)
        {
            this.m_do_VIT = false;
            return true;
        }
        return false;
    }

    public bool ShouldDo_SAR()
    {
        if (this.m_do_SAR)
        {
            this.m_do_SAR = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the pending number and resets it to -1, so each PCK pickup is reported once.
    /// </summary>
    public int ShouldDo_PCK()
    {
        if (this.m_do_PCK >= 0)
        {
            int pckNum = this.m_do_PCK;
            this.m_do_PCK = -1;
            return pckNum;
        }
        return -1;
    }

    public bool ShouldDo_ANI()
    {
        if (this.m_do_ANI)
        {
            this.m_do_ANI = false;
            return true;
        }
        return false;
    }

    public bool ShouldDo_SEM()
    {
        if (this.m_do_SEM)
        {
            this.m_do_SEM = false;
            return true;
        }
        return false;
    }

    public bool ShouldDo_BUT()
    {
        if (this.m_do_BUT)
        {
            this.m_do_BUT = false;
            return true;
        }
        return false;
    }

    public bool ShouldDo_TRS()
    {
        if (this.m_do_TRS)
        {
            this.m_do_TRS = false;
            return true;
        }
        return false;
    }

    public GameObject GetTriggerGo()
    {
        return this.m_triggerGo;
    }

    /// <summary>
    /// Refreshes the cached position from the current trigger when there is one; otherwise it
    /// returns the last cached value, which is zero after Reset.
    /// </summary>
    public Vector2 GetTriggerPos()
    {
        if (this.m_triggerGo != null)
        {
            this.m_triggerPos.x = this.m_triggerGo.transform.position.x;
            this.m_triggerPos.y = this.m_triggerGo.transform.position.y;
        }
        return this.m_triggerPos;
    }

    /// <summary>
    /// Invoked one second after an END trigger; sends OnEndGame to every GameObject that
    /// FindObjectsOfType returns.
    /// </summary>
    private void EndGame()
    {
        UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        for (int i = 0; i < all.Length; i++)
        {
            GameObject go = (GameObject)all[i];
            go.SendMessage("OnEndGame", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Invoked 0.3 s after reaching a stop trigger. Parenting makes the player follow that
    /// trigger's transform until a tap detaches it.
    /// </summary>
    private void Start_STP()
    {
        if (!this.m_will_DIE && this.m_triggerGo_STP != null)
        {
            this.m_is_STP = true;
            transform.parent = this.m_triggerGo_STP.transform;
        }
    }

    /// <summary>
    /// Invoked one second after a tap leaves an STP attachment; clearing m_ignore_STP lets the next
    /// stop trigger attach again.
    /// </summary>
    private void Stop_STP()
    {
        this.m_triggerGo_STP = null;
        this.m_ignore_STP = false;
    }

    /// <summary>
    /// Clears every mode, request and direction flag and reactivates all triggers. start also
    /// zeroes the restart point. The input reset passes false, so taps are accepted again at once.
    /// </summary>
    public void Reset(bool start)
    {
        this.m_audioSampleNum = 0;
        this.m_goingLeft = false;
        this.m_currentSpeed = 0f;
        this.m_targetSpeed = 0f;
        this.m_will_DIE = false;
        this.m_has_KEY = false;
        this.m_is_POW = false;
        this.m_is_PSH = false;
        this.m_is_BYC = false;
        this.m_is_SKT = false;
        this.m_is_SRF = false;
        this.m_is_HEL = false;
        this.m_is_GUN = false;
        this.m_is_FIR = false;
        this.m_is_FIR_do = false;
        this.m_is_FIR_done = false;
        this.m_FIR_hits = 0;
        this.m_is_HAM = false;
        this.m_is_HIT = false;
        this.m_is_FLY = false;
        this.m_is_DRP = false;
        this.m_is_END = false;
        this.m_is_STP = false;
        transform.parent = null;
        this.m_ignore_STP = false;
        if (start)
        {
            this.m_RES_pos.x = 0f;
            this.m_RES_pos.y = 0f;
        }
        this.m_do_RES = false;
        this.m_do_VIT = false;
        this.m_do_SAR = false;
        this.m_do_PCK = -1;
        this.m_do_ANI = false;
        this.m_do_SEM = false;
        this.m_do_BUT = false;
        this.m_do_TRS = false;
        this.m_triggerPos.x = 0f;
        this.m_triggerPos.y = 0f;
        this.ResetTriggers();
        if (this.m_playerPhysics != null)
        {
            this.m_playerPhysics.Reset();
        }
        if (this.m_playerInput != null)
        {
            this.m_playerInput.Reset(false);
        }
    }

    /// <summary>
    /// Reactivates triggers that were deactivated when the player reached them.
    /// </summary>
    private void ResetTriggers()
    {
        this.m_triggerGo = null;
        if (this.m_triggers != null)
        {
            foreach (GameObject trigger in this.m_triggers)
            {
                if (!trigger.activeSelf)
                {
                    trigger.SetActive(true);
                }
            }
        }
    }

    public void SetSpeed(float curr, float targ)
    {
        this.m_currentSpeed = curr;
        this.m_targetSpeed = targ;
    }

    /// <summary>
    /// True only while the physics reports being in the air, the speed is not near zero, and
    /// neither SRF nor HEL is active.
    /// </summary>
    public bool IsAirMoving()
    {
        return this.m_playerPhysics != null && this.m_playerPhysics.IsAir() && !this.IsStopped() && !this.m_is_SRF && !this.m_is_HEL;
    }

    /// <summary>
    /// Invoked 0.8 s after a POW contact; hides the current m_triggerGo and ends POW, which lets
    /// taps through again.
    /// </summary>
    private void Do_POW()
    {
        this.m_triggerGo.SetActive(false);
        this.m_is_POW = false;
    }

    /// <summary>
    /// Invoked 0.5 s after a PSH contact without a key; it only ever turns the player left.
    /// </summary>
    private void Do_PSH()
    {
        this.m_is_PSH = false;
        if (!this.m_goingLeft)
        {
            this.m_goingLeft = true;
            this.m_targetSpeed = -Mathf.Abs(this.m_targetSpeed);
            this.m_currentSpeed = -Mathf.Abs(this.m_currentSpeed);
        }
    }

    /// <summary>
    /// Invoked 0.6 s after a tap in FIR mode; m_is_FIR_done stays set until Finish_FIR_do.
    /// </summary>
    private void Fire()
    {
        this.m_is_FIR_do = false;
        this.m_is_FIR_done = true;
    }

    private void Do_HIT()
    {
        this.m_triggerGo.SetActive(false);
        this.m_is_HIT = false;
    }

    /// <summary>
    /// Restores cruising speed in the current direction: +m_speed going right, -m_speed going left.
    /// </summary>
    private void SetTargetSpeed()
    {
        if (!this.m_goingLeft)
        {
            this.m_targetSpeed = this.m_speed;
            return;
        }
        this.m_targetSpeed = -this.m_speed;
    }

    /// <summary>
    /// Returns the nearest active trigger in p_state, measured from p_position, but only if it is
    /// closer than 15; otherwise it returns null. It leaves m_triggerGo unchanged.
    /// </summary>
    public GameObject GetClosestTrigger(Vector2 p_position, MyScene.MyLayerState p_state)
    {
        float maxDistance = 15f;
        if (this.m_triggers != null)
        {
            GameObject closest = null;
            float closestDistance = 999999.9f;
            foreach (GameObject trigger in this.m_triggers)
            {
                if (trigger.activeSelf)
                {
                    MyStateData stateData = trigger.GetComponent<MyStateData>();
                    if (stateData.m_state == p_state)
                    {
                        Vector2 toTrigger = (Vector2)trigger.transform.position - p_position;
                        if (toTrigger.magnitude < closestDistance)
                        {
                            closest = trigger;
                            closestDistance = toTrigger.magnitude;
                        }
                    }
                }
            }
            if (closest != null && closestDistance < maxDistance)
            {
                return closest;
            }
        }
        return null;
    }

    /// <summary>
    /// Calls Teleport for each active TEL trigger other than the one just reached, in list order.
    /// The caller then deactivates the trigger that was reached.
    /// </summary>
    private void Do_TEL()
    {
        if (this.m_triggers != null)
        {
            foreach (GameObject trigger in this.m_triggers)
            {
                if (trigger.activeSelf && this.m_triggerGo != trigger)
                {
                    MyStateData stateData = trigger.GetComponent<MyStateData>();
                    if (stateData.m_state == MyScene.MyLayerState.TEL)
                    {
                        this.m_playerPhysics.Teleport(trigger.transform.position);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps both magnitudes and makes them negative: current 7 and target 10 become -7 and -10. It
    /// does nothing if already going left.
    /// </summary>
    private void GoLeft()
    {
        if (!this.m_goingLeft)
        {
            this.m_goingLeft = true;
            this.m_targetSpeed = -Mathf.Abs(this.m_targetSpeed);
            this.m_currentSpeed = -Mathf.Abs(this.m_currentSpeed);
        }
    }

    private void GoRight()
    {
        if (this.m_goingLeft)
        {
            this.m_goingLeft = false;
            this.m_targetSpeed = Mathf.Abs(this.m_targetSpeed);
            this.m_currentSpeed = Mathf.Abs(this.m_currentSpeed);
        }
    }

    /// <summary>
    /// Two phases. First it picks the nearest active trigger among the listed states that lies
    /// ahead of the target direction; a special stop accepts any direction. Then it applies that
    /// single trigger's reaction if the trigger is within its state's radius. Each reaction
    /// returns, so at most one fires per frame, and a trigger outside its radius blocks farther
    /// ones.
    /// </summary>
    private void ProcessTriggers(float p_dt)
    {
        // Radii scale reach (1.5): JMP 4.5, VIT 2.25 or 3 in HEL, SAR 2.25, ANI and TRS 3. Every
        // trigger must also be within nearFactor * reach = 9.
        float reach = 1.5f;
        float nearFactor = 6f;
        float jmpFactor = 3f;
        float vitFactor = 1.5f;
        if (this.m_is_HEL)
        {
            vitFactor = 2f;
        }
        float sarFactor = 1.5f;
        float aniFactor = 2f;
        float trsFactor = 2f;
        this.m_jumpHeightMult = 1f;
        if (this.m_triggers != null)
        {
            // Cleared on every call, so m_triggerGo never keeps a trigger from an earlier frame.
            this.m_triggerGo = null;
            float closestDistance = 999999.9f;
            MyScene.MyLayerState closestState = MyScene.MyLayerState.NA;
            foreach (GameObject trigger in this.m_triggers)
            {
                if (trigger.activeSelf)
                {
                    MyStateData stateData = trigger.GetComponent<MyStateData>();
                    // RSP only counts while going right and LSP only while going left.
                    if (stateData.m_state == MyScene.MyLayerState.LFT || stateData.m_state == MyScene.MyLayerState.RGH || stateData.m_state == MyScene.MyLayerState.STP || (stateData.m_state == MyScene.MyLayerState.RSP && !this.m_goingLeft) || (stateData.m_state == MyScene.MyLayerState.LSP && this.m_goingLeft) || stateData.m_state == MyScene.MyLayerState.BYC || stateData.m_state == MyScene.MyLayerState.SKT || stateData.m_state == MyScene.MyLayerState.SRF || stateData.m_state == MyScene.MyLayerState.HEL || stateData.m_state == MyScene.MyLayerState.GUN || stateData.m_state == MyScene.MyLayerState.HAM || stateData.m_state == MyScene.MyLayerState.DRP || stateData.m_state == MyScene.MyLayerState.POW || stateData.m_state == MyScene.MyLayerState.KEY || stateData.m_state == MyScene.MyLayerState.PCK || stateData.m_state == MyScene.MyLayerState.JMP || stateData.m_state == MyScene.MyLayerState.VIT || stateData.m_state == MyScene.MyLayerState.ANI || stateData.m_state == MyScene.MyLayerState.PSH || stateData.m_state == MyScene.MyLayerState.FIR || stateData.m_state == MyScene.MyLayerState.FLY || stateData.m_state == MyScene.MyLayerState.RES || stateData.m_state == MyScene.MyLayerState.END || stateData.m_state == MyScene.MyLayerState.SEM || stateData.m_state == MyScene.MyLayerState.BUT || stateData.m_state == MyScene.MyLayerState.TRS || stateData.m_state == MyScene.MyLayerState.SAR || stateData.m_state == MyScene.MyLayerState.TEL || stateData.m_state == MyScene.MyLayerState.HIT)
                    {
                        // The implicit conversion to Vector2 drops z, so distances are measured in
                        // the x-y plane only.
                        Vector2 toTrigger = trigger.transform.position - transform.position;
                        // The product is positive only when the trigger is on the side of travel.
                        // With a target of 10, a trigger at dx = -2 gives -20 and is skipped. With
                        // a target of 0, nothing qualifies unless a special stop is active.
                        if (toTrigger.x * this.m_targetSpeed > 0f || this.IsSpecialStop())
                        {
                            if (toTrigger.magnitude < closestDistance)
                            {
                                this.m_triggerGo = trigger;
                                closestDistance = toTrigger.magnitude;
                                closestState = stateData.m_state;
                            }
                        }
                    }
                }
            }
            if (this.m_triggerGo != null && closestDistance < nearFactor * reach)
            {
                if (closestState == MyScene.MyLayerState.RES)
                {
                    if (closestDistance < reach)
                    {
                        this.m_RES_pos.x = this.m_triggerGo.transform.position.x;
                        this.m_RES_pos.y = this.m_triggerGo.transform.position.y;
                        this.m_do_RES = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.LFT)
                {
                    if (closestDistance < reach)
                    {
                        this.GoLeft();
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.RGH)
                {
                    if (closestDistance < reach)
                    {
                        this.GoRight();
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.STP || (closestState == MyScene.MyLayerState.RSP && !this.m_goingLeft) || (closestState == MyScene.MyLayerState.LSP && this.m_goingLeft))
                {
                    // While approaching RSP or LSP from the blocked side, a fixed y band combined
                    // with either of two fixed x bands snaps the current speed straight to the
                    // target.
                    if (!this.m_ignore_STP)
                    {
                        if ((closestState == MyScene.MyLayerState.RSP && transform.position.x < this.m_triggerGo.transform.position.x) || (closestState == MyScene.MyLayerState.LSP && transform.position.x > this.m_triggerGo.transform.position.x))
                        {
                            if (transform.position.y > -229.2125f)
                            {
                                if (transform.position.y < -219.2125f)
                                {
                                    if ((transform.position.x > 1557.15f && transform.position.x < 1568.15f) || (transform.position.x > 1586.475f && transform.position.x < 1597.475f))
                                    {
                                        this.m_currentSpeed = this.m_targetSpeed;
                                    }
                                }
                            }
                        }
                    }
                    // Within reach, speed is zeroed on every frame the trigger stays nearest. An
                    // attach is scheduled once if the player is more than 0.5 off horizontally and
                    // within 0.8 vertically.
                    if (closestDistance < reach)
                    {
                        if (Mathf.Abs(transform.position.x - this.m_triggerGo.transform.position.x) > 0.5f)
                        {
                            if (Mathf.Abs(transform.position.y - this.m_triggerGo.transform.position.y) < 0.8f && !this.m_ignore_STP)
                            {
                                this.m_ignore_STP = true;
                                this.m_triggerGo_STP = this.m_triggerGo;
                                Invoke("Start_STP", 0.3f);
                            }
                        }
                        this.m_currentSpeed = 0f;
                        this.m_targetSpeed = 0f;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.END)
                {
                    if (closestDistance < reach)
                    {
                        // Speed stays zero because Update skips movement logic once m_is_END is
                        // set.
                        this.m_is_END = true;
                        this.m_targetSpeed = 0f;
                        this.m_currentSpeed = 0f;
                        Invoke("EndGame", 1f);
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.BYC)
                {
                    if (closestDistance < reach)
                    {
                        this.m_is_BYC = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.SKT)
                {
                    if (closestDistance < reach)
                    {
                        this.m_is_SKT = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.SRF)
                {
                    if (closestDistance < reach)
                    {
                        this.m_is_SRF = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.HEL)
                {
                    if (closestDistance < reach)
                    {
                        this.m_is_HEL = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.GUN)
                {
                    if (closestDistance < reach)
                    {
                        this.m_is_GUN = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.HAM)
                {
                    if (closestDistance < reach)
                    {
                        this.m_is_HAM = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.FIR)
                {
                    // FIR needs GUN mode first; the trigger is used up on entry.
                    if (this.m_is_GUN && closestDistance < reach)
                    {
                        this.m_is_FIR = true;
                        this.m_targetSpeed = 0f;
                        this.m_currentSpeed = 0f;
                        this.m_triggerGo.SetActive(false);
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.FLY)
                {
                    if (closestDistance < reach)
                    {
                        this.m_is_FLY = true;
                        // The speed is chosen so this frame's Move, which is speed times p_dt,
                        // lands 0.98 left of the trigger. With dx 1.2 and p_dt 0.02 the speed is
                        // 11 and the move is 0.22. From then on, IsSpecialStop zeroes the speed.
                        this.m_currentSpeed = (this.m_triggerGo.transform.position.x - transform.position.x - 0.98f) / p_dt;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.DRP)
                {
                    // Clears the key and every mode flag except FIR, using the wider m_DRP_eps
                    // radius.
                    if (closestDistance < this.m_DRP_eps)
                    {
                        this.m_has_KEY = false;
                        this.m_is_DRP = true;
                        this.m_is_BYC = false;
                        this.m_is_SKT = false;
                        this.m_is_SRF = false;
                        this.m_is_HEL = false;
                        this.m_is_GUN = false;
                        this.m_is_HAM = false;
                        this.m_is_FLY = false;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.POW)
                {
                    if (closestDistance < reach)
                    {
                        // The sample and delayed Do_POW are set up once per contact, but speed is
                        // zeroed on every frame in reach.
                        if (!this.m_is_POW)
                        {
                            this.m_audioSampleNum = 0;
                            if (this.m_triggerGo.transform.position.x > 629 && this.m_triggerGo.transform.position.x < 630)
                            {
                                this.m_audioSampleNum = 1;
                            }
                            if (this.m_triggerGo.transform.position.x > 705 && this.m_triggerGo.transform.position.x < 706)
                            {
                                this.m_audioSampleNum = 1;
                            }
                            this.m_is_POW = true;
                            Invoke("Do_POW", 0.8f);
                        }
                        this.m_targetSpeed = 0f;
                        this.m_currentSpeed = 0f;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.HIT)
                {
                    if (closestDistance < reach)
                    {
                        // Same pattern as POW: Do_HIT is scheduled once and the player is held
                        // still meanwhile.
                        if (!this.m_is_HIT)
                        {
                            this.m_is_HIT = true;
                            Invoke("Do_HIT", 0.6f);
                        }
                        this.m_targetSpeed = 0f;
                        this.m_currentSpeed = 0f;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.KEY)
                {
                    if (closestDistance < reach)
                    {
                        this.m_has_KEY = true;
                        this.m_triggerGo.SetActive(false);
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.TEL)
                {
                    // The teleport runs before deactivation, so Do_TEL still skips this trigger as
                    // m_triggerGo.
                    if (closestDistance < reach)
                    {
                        this.Do_TEL();
                        this.m_triggerGo.SetActive(false);
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.PCK)
                {
                    if (closestDistance < reach)
                    {
                        // The trigger must also carry MyPckData.
                        MyPckData pckData = this.m_triggerGo.GetComponent<MyPckData>();
                        this.m_do_PCK = pckData.m_PCK_num;
                        this.m_triggerGo.SetActive(false);
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.JMP)
                {
                    if (closestDistance < jmpFactor * reach)
                    {
                        // Applies only while the JMP trigger is near, because the multiplier is
                        // reset at the top of each call.
                        this.m_jumpHeightMult = 1.5f;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.VIT)
                {
                    if (closestDistance < vitFactor * reach)
                    {
                        this.m_triggerGo.SetActive(false);
                        this.m_do_VIT = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.SAR)
                {
                    if (closestDistance < sarFactor * reach)
                    {
                        this.m_triggerGo.SetActive(false);
                        this.m_do_SAR = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.ANI)
                {
                    if (closestDistance < aniFactor * reach)
                    {
                        this.m_triggerGo.SetActive(false);
                        this.m_do_ANI = true;
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.PSH)
                {
                    if (closestDistance < reach)
                    {
                        // Without a key the turn is scheduled once. With a key, the key is spent
                        // and the trigger removed with no turn.
                        if (!this.m_has_KEY)
                        {
                            if (!this.m_is_PSH)
                            {
                                this.m_is_PSH = true;
                                Invoke("Do_PSH", 0.5f);
                                return;
                            }
                        }
                        else if (this.m_has_KEY)
                        {
                            this.m_has_KEY = false;
                            this.m_triggerGo.SetActive(false);
                            return;
                        }
                    }
                }
                else if (closestState == MyScene.MyLayerState.SEM)
                {
                    if (closestDistance < reach)
                    {
                        this.m_do_SEM = true;
                        this.m_triggerGo.SetActive(false);
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.BUT)
                {
                    if (closestDistance < reach)
                    {
                        this.m_do_BUT = true;
                        this.m_triggerGo.SetActive(false);
                        return;
                    }
                }
                else if (closestState == MyScene.MyLayerState.TRS)
                {
                    if (closestDistance < trsFactor * reach)
                    {
                        this.m_do_TRS = true;
                        this.m_triggerGo.SetActive(false);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// RequireComponent ensures both components exist on the same object.
    /// </summary>
    private void Start()
    {
        this.m_playerInput = GetComponent<MyPlayerInput>();
        this.m_playerPhysics = GetComponent<MyPlayerPhysics>();
    }

    /// <summary>
    /// Order matters: speed zeroing, FIR exit, input and vertical modes, speed easing, then
    /// triggers, whose stops override this frame's speed, then gravity and Move.
    /// </summary>
    private void Update()
    {
        if (!this.m_game_paused)
        {
            float deltaTime = Time.deltaTime;
            // Keeps horizontal motion at zero while physics reports stopped or during FLY or FIR.
            if (this.m_playerPhysics.IsStopped() || this.IsSpecialStop())
            {
                this.m_targetSpeed = 0f;
                this.m_currentSpeed = 0f;
            }
            // Three hits end FIR and restore cruising speed.
            if (this.m_FIR_hits >= 3)
            {
                this.m_is_FIR = false;
                this.SetTargetSpeed();
            }
            if (!this.m_is_END)
            {
                // Taps are handled only on the ground, in a special stop, or in SRF or HEL.
                // Falling speed is cleared first so a jump starts from zero.
                if (!this.m_playerPhysics.IsAir() || this.IsSpecialStop() || this.m_is_SRF || this.m_is_HEL)
                {
                    if (this.m_amountToMove.y < 0f)
                    {
                        this.m_amountToMove.y = 0f;
                    }
                    if (this.m_is_HEL)
                    {
                        if (this.m_playerInput.Touching())
                        {
                            // Holding in HEL gives 20 + g·dt. Later steps add the physics amount,
                            // subtract 6·g·dt and then g·dt, for a net of 20 − 6·g·dt plus the
                            // physics amount: 12.8 with the default 60 and dt 0.02.
                            this.m_amountToMove.y = 20f + this.m_gravity * deltaTime;
                        }
                    }
                    else if (this.m_playerInput.Touched() && !this.m_is_FIR_do && !this.m_is_POW && !this.m_is_HIT)
                    {
                        if (this.m_is_STP)
                        {
                            this.m_is_STP = false;
                            transform.parent = null;
                            // Stop_STP runs a second later, so the same stop cannot reattach
                            // straight away.
                            Invoke("Stop_STP", 1f);
                        }
                        if (!this.m_is_FIR)
                        {
                            if (!this.m_is_FLY)
                            {
                                if (!this.m_is_SRF)
                                {
                                    // A standing jump (physics moving but controller speed near
                                    // zero) uses the plain height. Otherwise the jump uses the
                                    // multiplier and is skipped in BYC mode.
                                    if (!this.m_playerPhysics.IsStopped() && this.IsStopped())
                                    {
                                        this.m_amountToMove.y = this.m_jumpHeight;
                                    }
                                    else if (!this.m_is_BYC)
                                    {
                                        this.m_amountToMove.y = this.m_jumpHeight * this.m_jumpHeightMult;
                                    }
                                }
                                else if (this.m_playerInput.GetSide() > 0)
                                {
                                    this.GoRight();
                                }
                                else
                                {
                                    this.GoLeft();
                                }
                            }
                            else
                            {
                                // Leaving FLY jumps and resumes full speed at once, with no
                                // easing.
                                this.m_is_FLY = false;
                                this.m_amountToMove.y = this.m_jumpHeight;
                                this.SetTargetSpeed();
                                this.m_currentSpeed = this.m_targetSpeed;
                            }
                        }
                        else
                        {
                            // The shot resolves in Fire after 0.6 s.
                            this.m_is_FIR_do = true;
                            Invoke("Fire", 0.6f);
                        }
                    }
                }
                this.m_amountToMove.y = this.m_amountToMove.y + this.m_playerPhysics.GetAmountToMoveUp();
                // Mode overrides: FLY nets 4.125 and SRF nets -4 after the final gravity step,
                // while HEL adds six times extra gravity.
                if (this.m_is_FLY)
                {
                    this.m_targetSpeed = 0f;
                    this.m_amountToMove.y = 4.125f + this.m_gravity * deltaTime;
                }
                else if (this.m_is_SRF)
                {
                    this.m_amountToMove.y = -4f + this.m_gravity * deltaTime;
                }
                else if (this.m_is_HEL)
                {
                    this.m_amountToMove.y = this.m_amountToMove.y - 6f * this.m_gravity * deltaTime;
                }
                // Restarts travel whenever the target is near zero, so trigger stops last only
                // while ProcessTriggers keeps zeroing speed each frame.
                if (Mathf.Abs(this.m_targetSpeed) < 0.1f && !this.IsSpecialStop())
                {
                    this.SetTargetSpeed();
                }
                this.m_currentSpeed = MyUtils.IncrementTowards(this.m_currentSpeed, this.m_targetSpeed, this.m_acceleration);
            }
            // Runs even after END and after speed easing, so a stop applied here affects this
            // frame's move.
            this.ProcessTriggers(deltaTime);
            this.m_amountToMove.x = this.m_currentSpeed;
            this.m_amountToMove.y = this.m_amountToMove.y - this.m_gravity * deltaTime;
            if (this.m_playerPhysics.IsRotated())
            {
                // With the line above, a rotated state triples gravity.
                this.m_amountToMove.y = this.m_amountToMove.y - 2f * this.m_gravity * deltaTime;
            }
            // Converts velocity per second into this frame's displacement.
            this.m_playerPhysics.Move(this.m_amountToMove * deltaTime);
        }
    }
}
