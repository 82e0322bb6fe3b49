/*
 * Checks single game rules one at a time, mostly through the shared helpers from JobTests that
 * build a demo level, play it and poll it until a condition holds. Two local builders, Hud and
 * Pushed, set up a fresh HUD or a level whose pushed anim has chosen flags. Each test starts from
 * its own fresh setup, so no state carries between them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using S = MyScene.MyLayerState;
using static JobTests;

// The rules the jobs rest on: the HUD's counts, which triggers count and from how far, the tools' branches,
// IncrementTowards and the ends of the push anims.
public class RuleTests
{
    /// <summary>
    /// Clears the engine, adds a bare HUD object and runs one frame of the demo level's frame time
    /// before handing the HUD back.
    /// </summary>
    static MyHud Hud()
    {
        Engine.Clear();
        MyHud hud = new GameObject("HUD").AddComponent<MyHud>();
        Engine.RunFrame(MyDemoLevel.m_frameTime);
        return hud;
    }

    /// <summary>
    /// All five rows vary one input from the same baseline. With nothing collected the HUD gives 1
    /// star. 84 vitamins with 5 packs and no lives lost give 3 stars. Dropping to 83 vitamins,
    /// losing one life or taking no packs each gives 2, so 84 is the vitamin threshold.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 0, 1)]
    [InlineData(84, 5, 0, 3)]
    [InlineData(83, 5, 0, 2)]
    [InlineData(84, 5, 1, 2)]
    [InlineData(84, 0, 0, 2)]
    public void HudStarsCountVitaminsLessLostLivesAndMissingPacks(int p_vits, int p_packs, int p_lost, int p_stars)
    {
        MyHud hud = Hud();
        for (int i = 0; i < p_vits; i++) { hud.Do_VIT(); }
        for (int i = 0; i < p_packs; i++) { hud.Do_PCK(0); }
        for (int i = 0; i < p_lost; i++) { hud.LessAlive(); }
        // A 100-second frame lets the HUD settle its counts before the star count is read.
        Engine.RunFrame(100);
        Assert.Equal(p_stars, hud.GetStar());
    }

    [Theory]
    [InlineData(0, 6)]
    [InlineData(1, 4)]
    [InlineData(2, 2)]
    public void HudLivesByDifficulty(int p_difficulty, int p_lives)
    {
        MyHud hud = Hud();
        hud.SetDifficulty(p_difficulty);
        // The loop runs p_lives - 1 times, so on difficulty 0 five lives are lost and the player
        // is still alive. The sixth loss ends it.
        for (int i = 1; i < p_lives; i++) { hud.LessAlive(); }
        Assert.True(hud.IsAlive());
        hud.LessAlive();
        Assert.False(hud.IsAlive());
    }

    [Fact]
    public void HudPacksFillTheNumberedOrNextFreeSlot_RestartGoesBackToTheCheckpoint()
    {
        MyDemoLevel level = new MyDemoLevel();
        level.Wait(0);
        MyHud hud = level.m_hud;
        GameObject[] slots = { hud.m_pck_v1, hud.m_pck_v2, hud.m_pck_v3, hud.m_pck_v4, hud.m_pck_v5 };
        // Packs go first to the numbered slot, then the next two calls with 0 take the first free
        // slots. Do_RES marks the checkpoint with three packs taken, and one more pack follows.
        hud.Do_PCK(3);
        hud.Do_PCK(0);
        hud.Do_PCK(0);
        hud.Do_RES();
        hud.Do_PCK(0);
        Assert.Equal(new[] { true, true, true, true, false }, System.Array.ConvertAll(slots, MyDemoLevel.Shown));
        // Going back to the checkpoint keeps its count of three, but shows them in the first three
        // slots rather than in the slots taken before.
        hud.Reset(false);
        Assert.Equal(new[] { true, true, true, false, false }, System.Array.ConvertAll(slots, MyDemoLevel.Shown));
        hud.Reset(true);
        Assert.Equal(0, level.Packs());
    }

    [Fact]
    public void TriggersBehindDoNotCount_OnlyTheNearestAheadDoes_EachFromItsOwnDistance()
    {
        // t[0] lies behind the start and is still active at the end. Each later trigger must go
        // inactive while the player's x is in a band short of it, which shows how far ahead it
        // fires.
        MyDemoLevel level = PlayWith((S.VIT, -1), (S.KEY, 3), (S.VIT, 3.5f), (S.KEY, 10));
        GameObject[] t = level.m_controller.m_triggers.ToArray();
        Assert.True(Until(() => !t[2].activeSelf, 1));
        Assert.False(t[1].activeSelf);
        Assert.InRange(At(level).x, 1.5f, 2);
        Assert.True(Until(() => !t[3].activeSelf, 2));
        Assert.InRange(At(level).x, 8.5f, 8.75f);
        Assert.True(t[0].activeSelf);

        // The two spring triggers at the same spot give opposite results after 1.5 s. With LSP the
        // player is past 10. With RSP it stands near 4.5.
        level = PlayWith((S.LSP, 6));
        level.Wait(1.5f);
        Assert.True(At(level).x > 10);
        level = PlayWith((S.RSP, 6));
        level.Wait(1.5f);
        Assert.InRange(At(level).x, 4.4f, 4.6f);
    }

    [Fact]
    public void PauseCornerIsTheTopRight15By20Percent_TouchThereToo()
    {
        MyDemoLevel level = Play();
        level.Wait(0.3f);
        // The clicks sit just either side of the corner's edges. The first lands left of it and
        // the second below it, so both only jump. The third, at y 390, pauses.
        level.Click(676, 470);
        Assert.Equal("JMP", level.PlayerSprite());
        level.Wait(0.7f);
        level.Click(690, 380);
        Assert.Equal("JMP", level.PlayerSprite());
        level.Wait(0.7f);
        level.Click(690, 390);
        Assert.True(On(level, S.PLY_CO));

        level = Play();
        level.Touch(790, 470);
        Assert.True(On(level, S.PLY_CO));
    }

    [Fact]
    public void ObstacleStopsButDoesNotKillOnLevel0()
    {
        MyDemoLevel level = PlayWith();
        level.AddGround(10, 11, 2).AddComponent<MyStateData>();
        level.Wait(2);
        // The player halts just short of the block at 10. The life count stays 6, the full level-0
        // count from HudLivesByDifficulty.
        Assert.InRange(At(level).x, 9, 9.5f);
        Assert.Equal(6, level.Lives());
    }

    [Fact]
    public void SurfTurnsToTheSideOfTheScreenTouched()
    {
        MyDemoLevel level = PlayWith((S.SRF, 6));
        level.Wait(1);
        // x 100 lies on the left of the screen and x 700 on the right.
        level.Touch(100, 240);
        Assert.True(level.m_controller.IsGoingLeft());
        float x = At(level).x;
        level.Wait(0.5f);
        Assert.True(At(level).x < x);
        level.Touch(700, 240);
        Assert.False(level.m_controller.IsGoingLeft());
    }

    [Fact]
    public void HelicopterRisesWhileHeld_OnLevel2LeavingTheCameraBandCostsALife()
    {
        MyDemoLevel level = new MyDemoLevel();
        // With the triggers cleared, the helicopter at 6 is the only one on level 2.
        level.m_controller.m_triggers.Clear();
        level.AddTrigger(S.HEL, 6, 1);
        Go(level, 2).Wait(1);
        Engine.SetTouches(new Vector2(400, 240));
        level.Wait(0.5f);
        Assert.True(At(level).y > 3);
        Assert.True(Until(() => level.Lives() == 5, 3));
        // After the life is lost, x rounds to 0.
        Assert.Equal(0, At(level).x, 0);
    }

    [Fact]
    public void FireStopsTheGun_EachTapHitsATargetBySlj_ThreeHitsRunOn()
    {
        MyDemoLevel level = PlayWith((S.GUN, 4), (S.FIR, 8));
        List<GameObject> targets = level.m_manager.m_animsR;
        // Each of the three targets is paired with an SLJ trigger at the same spot: 10, 15 and 20.
        for (int i = 0; i < 3; i++)
        {
            level.AddPushAnim(targets, 10 + 5 * i, 3);
            level.AddTrigger(S.SLJ, 10 + 5 * i, 3);
        }
        level.Wait(1);
        float x = At(level).x;
        for (int i = 0; i < 2; i++)
        {
            level.Click(400, 240);
            Assert.Equal("FIR_GUN", level.PlayerSprite());
            Assert.Contains(S.SLJ, FxShown(level, 0.7f));
            Assert.False(targets[i].activeSelf);
            // While the fire is running, each tap hides one target but does not move the player.
            Assert.Equal(x, At(level).x);
        }
        level.Click(400, 240);
        // The third hit clears the last target, and the run carries on more than 5 units.
        level.Wait(1.5f);
        Assert.False(targets[2].activeSelf);
        Assert.True(At(level).x > x + 5);
    }

    [Fact]
    public void HitAndPowStopShowTheirSpriteThenRemoveTheTrigger()
    {
        MyDemoLevel level = PlayWith((S.HAM, 4), (S.HIT, 8));
        Assert.True(Until(() => level.PlayerSprite() == "FIR_HAM", 2));
        level.Wait(0.7f);
        Assert.False(Trigger(level, S.HIT).activeSelf);
        level.Wait(0.5f);
        Assert.True(At(level).x > 8);

        level = PlayWith((S.POW, 6));
        Assert.True(Until(() => level.PlayerSprite() == "POW", 2));
        // Index 5 of m_states is the state object whose audio must be playing while POW shows.
        Assert.True(level.m_manager.m_states[5].GetComponent<AudioSource>().isPlaying);
        level.Wait(0.9f);
        Assert.False(Trigger(level, S.POW).activeSelf);
        level.Wait(0.5f);
        Assert.True(At(level).x > 6);
    }

    [Fact]
    public void IncrementTowardsStepsBySpeedTimesDeltaWithoutOvershoot()
    {
        Engine.Clear();
        Engine.RunFrame(0.1f);
        Assert.Equal(3, MyUtils.IncrementTowards(0, 10, 30), 4);
        Assert.Equal(7, MyUtils.IncrementTowards(10, 0, 30), 4);
        Assert.Equal(10, MyUtils.IncrementTowards(9, 10, 30));
        Assert.Equal(5, MyUtils.IncrementTowards(5, 5, 30));
    }

    // the demo level's pushed anim, started by ANI at once
    static MyPushAnim Pushed(bool p_twice, bool p_cyclic, bool p_noEnd)
    {
        MyDemoLevel level = new MyDemoLevel();
        // The start point of level 0 is moved to x 24.
        level.m_manager.m_start_level[0] = new Vector3(24, 1, 0);
        MyPushAnim push = level.m_manager.m_anims[0].GetComponent<MyPushAnim>();
        push.m_twice = p_twice;
        push.m_cyclic = p_cyclic;
        push.m_noEnd = p_noEnd;
        // The time limit of 1.5 is only reached in the no-end case, where it resets the anim.
        push.m_timeEnd = 1.5f;
        Go(level).Wait(0.2f);
        return push;
    }

    [Fact]
    public void PushAnimEnds_TwiceGoesBackOnce_CyclicNever_NoEndIsResetAfterItsTime()
    {
        MyPushAnim push = Pushed(true, false, false);
        Assert.True(push.enabled);
        float top = 0;
        // top keeps the highest y seen on each poll. The anim must rise to about 6 and then come
        // back to 2 when it disables.
        Assert.True(Until(() => { top = Mathf.Max(top, push.transform.position.y); return !push.enabled; }, 4));
        Assert.Equal(6, top, 1);
        Assert.Equal(2, push.transform.position.y, 4);

        push = Pushed(false, true, false);
        float low = 9;
        top = 0;
        // The poll never returns true, so it runs the full 5 s. It records the lowest and highest
        // y, and the cyclic anim must still be enabled afterwards.
        Until(() => { top = Mathf.Max(top, push.transform.position.y); low = Mathf.Min(low, push.transform.position.y); return false; }, 5);
        Assert.True(push.enabled);
        Assert.Equal(6, top, 1);
        Assert.Equal(2, low, 1);

        push = Pushed(false, false, true);
        // The no-end anim goes above 6.5 within 1.3 s. Just after its 1.5 s limit it is disabled
        // and set to y 4.
        Assert.True(Until(() => push.transform.position.y > 6.5f, 1.3f));
        Assert.True(Until(() => !push.enabled, 0.5f));
        Assert.Equal(4, push.transform.position.y);
    }
}
