/*
 * Keeps a level's collectible count, power packs and lost lives, shows them each frame on digit
 * and icon widgets, and turns the result into a star score. Do_VIT raises a target count that
 * Update eases the shown count toward. Do_PCK flags pack slots and redraws the pack icons, and
 * LessAlive counts a lost life. Do_RES saves the count and packs as a restart point that Reset
 * restores; Reset(true), called from Start, first clears that point and the lost lives. Level and
 * difficulty index the per-level and per-difficulty tables directly, so they must stay within 0..3
 * and 0..2.
 */
using UnityEngine;

public class MyHud : MonoBehaviour {

    /// <summary>
    /// Passed as the third argument to MyUtils.IncrementTowards when Update moves m_vitamines
    /// toward m_target_vitamines.
    /// </summary>
    float m_acc_vitamines = 30.0f;
    /// <summary>
    /// Each Do_VIT adds this much to the target, and GetStar divides by it to turn the count back
    /// into items collected.
    /// </summary>
    float m_inc_vitamines = 5.0f;
    /// <summary>
    /// The count on screen, moved toward m_target_vitamines each Update; GetStar and Do_RES read
    /// this value, not the target.
    /// </summary>
    float m_vitamines;
    float m_target_vitamines;

    /// <summary>
    /// Item total for each level, indexed by m_level; GetStar treats it as the full score.
    /// </summary>
    int[] m_num_vitamines = { 100, 60, 100, 132 };
    /// <summary>
    /// Counts lives lost, not lives left: LessAlive raises it up to m_max_lifes[m_difficulty], and
    /// the life widget shows the difference.
    /// </summary>
    int m_lifes;
    /// <summary>
    /// Pack count for each level, indexed by m_level; all five m_packs slots exist on every level,
    /// but ShowPacks only draws as many as the level uses.
    /// </summary>
    int[] m_num_packs = { 5, 2, 3, 5 };
    bool[] m_packs = new bool[5];
    /// <summary>
    /// Restart copy of m_packs that, with m_vitaminesRestart, Do_RES writes and Reset reads back.
    /// </summary>
    bool[] m_packsRestart = new bool[5];
    int m_difficulty;
    float m_vitaminesRestart;
    /// <summary>
    /// Life allowance for each difficulty index, 0 to 2.
    /// </summary>
    int[] m_max_lifes = { 6, 4, 2 };
    
    public GameObject m_vit_one;
    public GameObject m_vit_ten;
    public GameObject m_vit_hun;

    public GameObject m_lif_one;

    public GameObject m_pof_one;

    public GameObject m_pow_one;

    public GameObject m_frm_v1;
    public GameObject m_pck_v1;
    public GameObject m_pck_v2;
    public GameObject m_pck_v3;
    public GameObject m_pck_v4;
    public GameObject m_pck_v5;

    public GameObject m_frm_v2;
    public GameObject m_pck_v6;
    public GameObject m_pck_v7;

    public GameObject m_frm_v3;
    public GameObject m_pck_v8;
    public GameObject m_pck_v9;
    public GameObject m_pck_v10;

    public GameObject m_frm_v4;
    public GameObject m_pck_v11;
    public GameObject m_pck_v12;
    public GameObject m_pck_v13;
    public GameObject m_pck_v14;
    public GameObject m_pck_v15;

    int m_level;

	public void SetDifficulty(int p_difficulty) {
		m_difficulty = p_difficulty;
	}

    /// <summary>
    /// Stores the index only; the pack icons and pack-total widget follow it at the next Reset or
    /// Do_PCK.
    /// </summary>
    void OnSetLevel(int p_level)
    {
        m_level = p_level;
    }
    
    /// <summary>
    /// Records one more lost life and stops at the allowance, so the life widget frame never drops
    /// below zero.
    /// </summary>
    public void LessAlive()
    {
        if (m_lifes < m_max_lifes[m_difficulty])
        {
            m_lifes++;
        }
    }

    /// <summary>
    /// True while at least one life remains; on difficulty 2 that means fewer than two losses.
    /// </summary>
    public bool IsAlive()
    {
        return ((m_max_lifes[m_difficulty] - m_lifes) > 0);
    }

    /// <summary>
    /// Gives 1 to 3 stars from the shown count less two penalties, each rounded with +0.49: every
    /// lost life costs 15% of the level's item total, and missing packs cost up to 5%. The adjusted
    /// share is scaled by 5.99, truncated, reduced by 2 and floored at 1. Level 0 with all 5 packs
    /// and count 500 makes 100 items: no losses give 5.99, so 5 - 2 = 3 stars, while two losses
    /// subtract 30 and give 4.19, so 4 - 2 = 2 stars.
    /// </summary>
    public int GetStar()
    {
        int stars = 3;
        int restart = 2;

        int star_vit = (int)(m_lifes * m_num_vitamines[m_level] * 0.15f + 0.49);
        
        // Share of the level's packs not yet collected; with 2 of 5 missing on level 0, t = 0.4
        // and star_pack = (int)(0.4 * 100 * 0.05 + 0.49) = 2.
        float t = (float)(m_num_packs[m_level] - GetNumPacks()) / m_num_packs[m_level];

        int star_pack = (int)(t * m_num_vitamines[m_level] * 0.05f + 0.49);

        return Mathf.Max(1, ((int)((stars + restart + 0.99f) * (m_vitamines / m_inc_vitamines - star_vit - star_pack) / m_num_vitamines[m_level]) - restart));
    }

    /// <summary>
    /// Counts set slots across all of m_packs, 0 to 5, whatever the level.
    /// </summary>
    int GetNumPacks()
    {
        int numPacks = 0;
        for (int ii = 0; ii < m_packs.Length; ii++)
        {
            numPacks = numPacks + (m_packs[ii] ? 1 : 0);
        }

        return numPacks;
    }

    /// <summary>
    /// Each level has its own frame and pack icons. Every block first hides its frame and icons,
    /// then shows the frame and one icon per collected slot only when m_level matches its level, so
    /// just one set stays visible. A block runs only when its frame field is assigned and has a
    /// MeshRenderer in its children. Its pack fields must then be assigned too, because their
    /// renderers are used without checks.
    /// </summary>
    void ShowPacks()
    {
        if (m_frm_v1 != null)
        {
            MeshRenderer mr_frm = m_frm_v1.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v1 = m_pck_v1.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v2 = m_pck_v2.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v3 = m_pck_v3.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v4 = m_pck_v4.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v5 = m_pck_v5.GetComponentInChildren<MeshRenderer>();

            if (mr_frm != null)
            {
                mr_frm.enabled = false;
                mr_pck_v1.enabled = false;
                mr_pck_v2.enabled = false;
                mr_pck_v3.enabled = false;
                mr_pck_v4.enabled = false;
                mr_pck_v5.enabled = false;

                if (m_level == 0)
                {
                    mr_frm.enabled = true;
                    if (m_packs[0])
                    {
                        mr_pck_v1.enabled = true;
                    }

                    if (m_packs[1])
                    {
                        mr_pck_v2.enabled = true;
                    }

                    if (m_packs[2])
                    {
                        mr_pck_v3.enabled = true;
                    }

                    if (m_packs[3])
                    {
                        mr_pck_v4.enabled = true;
                    }

                    if (m_packs[4])
                    {
                        mr_pck_v5.enabled = true;
                    }
                }
            }
        }

        if (m_frm_v2 != null)
        {
            MeshRenderer mr_frm = m_frm_v2.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v6 = m_pck_v6.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v7 = m_pck_v7.GetComponentInChildren<MeshRenderer>();

            if (mr_frm != null)
            {
                mr_frm.enabled = false;
                mr_pck_v6.enabled = false;
                mr_pck_v7.enabled = false;

                if (m_level == 1)
                {
                    mr_frm.enabled = true;
                    if (m_packs[0])
                    {
                        mr_pck_v6.enabled = true;
                    }

                    if (m_packs[1])
                    {
                        mr_pck_v7.enabled = true;
                    }
                }
            }
        }

        if (m_frm_v3 != null)
        {
            MeshRenderer mr_frm = m_frm_v3.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v8 = m_pck_v8.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v9 = m_pck_v9.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v10 = m_pck_v10.GetComponentInChildren<MeshRenderer>();

            if (mr_frm != null)
            {
                mr_frm.enabled = false;
                mr_pck_v8.enabled = false;
                mr_pck_v9.enabled = false;
                mr_pck_v10.enabled = false;

                if (m_level == 2)
                {
                    mr_frm.enabled = true;
                    if (m_packs[0])
                    {
                        mr_pck_v8.enabled = true;
                    }

                    if (m_packs[1])
                    {
                        mr_pck_v9.enabled = true;
                    }

                    if (m_packs[2])
                    {
                        mr_pck_v10.enabled = true;
                    }
                }
            }
        }

        if (m_frm_v4 != null)
        {
            MeshRenderer mr_frm = m_frm_v4.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v11 = m_pck_v11.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v12 = m_pck_v12.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v13 = m_pck_v13.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v14 = m_pck_v14.GetComponentInChildren<MeshRenderer>();
            MeshRenderer mr_pck_v15 = m_pck_v15.GetComponentInChildren<MeshRenderer>();

            if (mr_frm != null)
            {
                mr_frm.enabled = false;
                mr_pck_v11.enabled = false;
                mr_pck_v12.enabled = false;
                mr_pck_v13.enabled = false;
                mr_pck_v14.enabled = false;
                mr_pck_v15.enabled = false;

                if (m_level == 3)
                {
                    mr_frm.enabled = true;
                    if (m_packs[0])
                    {
                        mr_pck_v11.enabled = true;
                    }

                    if (m_packs[1])
                    {
                        mr_pck_v12.enabled = true;
                    }

                    if (m_packs[2])
                    {
                        mr_pck_v13.enabled = true;
                    }

                    if (m_packs[3])
                    {
                        mr_pck_v14.enabled = true;
                    }

                    if (m_packs[4])
                    {
                        mr_pck_v15.enabled = true;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Returns the HUD to the last restart point. With start true the point is first cleared to a
	/// zero count, no packs and no lost lives; with false, the lives lost so far are kept.
	/// </summary>
	public void Reset(bool start) {
        if (start)
        {
            m_vitaminesRestart = 0.0f;
            for (int ii = 0; ii < m_packs.Length; ii++)
            {
                m_packsRestart[ii] = false;
            }
            m_lifes = 0;
        }

        m_vitamines = m_vitaminesRestart;
        // Setting the target equal to the restored count keeps the counter from animating after a
        // restore.
        m_target_vitamines = m_vitamines;
        for (int ii = 0; ii < m_packs.Length; ii++)
        {
            m_packs[ii] = m_packsRestart[ii];
        }

        if (m_pof_one)
        {
            MyAnimatedTexture at_pof = m_pof_one.GetComponentInChildren<MyAnimatedTexture>();
            if (at_pof != null)
            {
                // The pack-total widget shows frame num_packs - 1, so level 1 with two packs shows
                // frame 1; the check skips a level with zero packs.
                int frame = m_num_packs[m_level] - 1;
                if (frame >= 0)
                {
                    at_pof.SetFrame(frame);
                }
            }
        }
        ShowPacks();
	}

    /// <summary>
    /// Saves the current shown count and pack flags as the restart point that later Reset calls
    /// restore.
    /// </summary>
    public void Do_RES()
    {
        m_vitaminesRestart = m_vitamines;
        for (int ii = 0; ii < m_packs.Length; ii++)
        {
            m_packsRestart[ii] = m_packs[ii];
        }
    }

    public void Do_VIT()
    {
        m_target_vitamines = m_target_vitamines + m_inc_vitamines;
    }

    /// <summary>
    /// Slot numbers start at 1, so 1..5 set m_packs[0..4]. Zero or less claims the first free slot
    /// instead, and changes nothing once all five are set.
    /// </summary>
    public void Do_PCK(int p_PCK_num)
    {
        if (p_PCK_num > 0)
        {
            m_packs[p_PCK_num - 1] = true;
        }
        else
        {
            for (int ii = 0; ii < m_packs.Length; ii++)
            {
                if (!m_packs[ii])
                {
                    m_packs[ii] = true;
                    break;
                }
            }
        }
        ShowPacks();
    }

	// Use this for initialization
	void Start () {
		// Starts the level from an empty restart point, using whatever m_level holds at this
		// moment.
		Reset(true);
	}
	
	// Update is called once per frame
	void Update () {
        m_vitamines = MyUtils.IncrementTowards(m_vitamines, m_target_vitamines, m_acc_vitamines);
        // Rounds with +0.49 and caps at 999 so three digit widgets are enough; 347 splits into hun
        // 3, ten 47, one 7 and then ten 4.
        int vitamines = Mathf.Min(999, (int)(m_vitamines + 0.49f));
        int hun = vitamines / 100;
        int ten = vitamines - hun * 100;
        int one = ten % 10;
        ten = ten / 10;

        if (m_vit_one)
        {
            MyAnimatedTexture at_vit = m_vit_one.GetComponentInChildren<MyAnimatedTexture>();
            if (at_vit != null)
            {
                at_vit.SetFrame(one);
            }
        }

        if (m_vit_ten)
        {
            MyAnimatedTexture at_vit = m_vit_ten.GetComponentInChildren<MyAnimatedTexture>();
            if (at_vit != null)
            {
                at_vit.SetFrame(ten);
            }
        }

        if (m_vit_hun)
        {
            MyAnimatedTexture at_vit = m_vit_hun.GetComponentInChildren<MyAnimatedTexture>();
            if (at_vit != null)
            {
                at_vit.SetFrame(hun);
            }
        }

        if (m_pow_one)
        {
            MyAnimatedTexture at_pow = m_pow_one.GetComponentInChildren<MyAnimatedTexture>();
            if (at_pow != null)
            {
                // The frame equals the number of packs collected, 0 to 5.
                int frame = GetNumPacks();
                if (frame >= 0)
                {
                    at_pow.SetFrame(frame);
                }
            }
        }

        if (m_lif_one)
        {
            MyAnimatedTexture at_lif = m_lif_one.GetComponentInChildren<MyAnimatedTexture>();
            if (at_lif != null)
            {
                // The frame shows lives left, so difficulty 1 with one loss shows 3.
                at_lif.SetFrame(m_max_lifes[m_difficulty] - m_lifes);
            }
        }
	}
}
