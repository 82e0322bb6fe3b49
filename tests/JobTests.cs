/*
 * Plays the demo level through MyDemoLevel and drives the engine stub frame by frame, one test for
 * each job, checking what the player, HUD and screens show. Play, Ply, Go, PlayHard and PlayWith
 * build a level and click through the front-end screens to a given starting point. On, At and
 * Trigger read state after that. Until, FxShown and Peak advance frames through Engine.RunFrame
 * and sample a condition on every frame. The engine's world lives in static fields, so the tests
 * must not run in parallel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using S = MyScene.MyLayerState;

// The engine's world is one: no two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, played on the demo level as the example joins the scripts.
public class JobTests
{
    /// <summary>
    /// p_level is the level index, so the default 0 plays the first level from its PLY screen
    /// through PLY_GO.
    /// </summary>
    public static MyDemoLevel Play(int p_level = 0) { return Go(new MyDemoLevel(), p_level); }

    // on the PLY screen of the level selected
    public static MyDemoLevel Ply(MyDemoLevel p_level, int p_level_ix = 0)
    {
        // One frame runs before any click, so the level buttons are up to be clicked; Job02 sees
        // LVL shown right after Wait(0).
        p_level.Wait(0);
        // Adding the index to LVL_ON_V1 needs the LVL_ON_V values to be consecutive in the enum:
        // index 2 gives LVL_ON_V3, the button Job02 clicks by name.
        p_level.ClickButton(S.LVL_ON_V1 + p_level_ix);
        return p_level;
    }

    public static MyDemoLevel Go(MyDemoLevel p_level, int p_level_ix = 0)
    {
        Ply(p_level, p_level_ix).ClickButton(S.PLY_GO);
        return p_level;
    }

    // played on the hardest difficulty: two lives
    static MyDemoLevel PlayHard()
    {
        // Difficulty is set on the OPT screen and only applied at PLY_GO, which is why OPT_BCK
        // returns to PLY first; Job08 then expects 2 lives.
        MyDemoLevel level = Ply(new MyDemoLevel());
        level.ClickButton(S.PLY_OPT);
        level.ClickButton(S.OPT_DIF_V3);
        level.ClickButton(S.OPT_BCK);
        level.ClickButton(S.PLY_GO);
        return level;
    }

    // the demo level played with only these triggers, at the player's height
    public static MyDemoLevel PlayWith(params (S, float)[] p_triggers)
    {
        MyDemoLevel level = new MyDemoLevel();
        // The level's own triggers are removed before Go runs any frame, so only the triggers
        // passed in exist; called with none, the level has no triggers at all.
        level.m_controller.m_triggers.Clear();
        // Each tuple gives a state and an x; the same state may appear twice, as the two TEL
        // triggers of Job05 do.
        foreach ((S, float) t in p_triggers) { level.AddTrigger(t.Item1, t.Item2, 1); }
        return Go(level);
    }

    public static bool On(MyDemoLevel p_level, S p_state) { return MyDemoLevel.Shown(p_level.Fe(p_state)); }

    public static Vector3 At(MyDemoLevel p_level) { return p_level.m_player.transform.position; }

    public static GameObject Trigger(MyDemoLevel p_level, S p_state)
    {
        // List.Find gives the first trigger with that state, or null when there is none.
        return p_level.m_controller.m_triggers.Find(t => t.GetComponent<MyStateData>().m_state == p_state);
    }

    // frames until the condition holds, for at most the time given; whether it held
    public static bool Until(Func<bool> p_condition, float p_seconds)
    {
        // The condition is checked before every frame, so no frame runs if it already holds. It is
        // checked once more at the end. With a frame time of 0.05 s, 0.2 s would run at most four
        // frames, or five where the float sum falls just short of 0.2.
        for (float t = 0; t < p_seconds && !p_condition(); t += MyDemoLevel.m_frameTime) { Engine.RunFrame(MyDemoLevel.m_frameTime); }
        return p_condition();
    }

    // the FX shown at some frame of the time given
    public static HashSet<S> FxShown(MyDemoLevel p_level, float p_seconds)
    {
        HashSet<S> shown = new HashSet<S>();
        // The condition is always false, so Until runs the whole time, and every frame adds the FX
        // shown at that moment. Those before the first frame and after the last are included.
        Until(() =>
        {
            foreach (GameObject fx in p_level.m_manager.m_fxs)
            {
                if (MyDemoLevel.Shown(fx)) { shown.Add(fx.GetComponent<MyStateData>().m_state); }
            }
            return false;
        }, p_seconds);
        return shown;
    }

    static float Peak(MyDemoLevel p_level, float p_seconds)
    {
        float peak = At(p_level).y;
        // This also samples the height before the first frame, so the peak is never below the
        // starting height.
        Until(() => { peak = Mathf.Max(peak, At(p_level).y); return false; }, p_seconds);
        return peak;
    }

    [Fact]
    public void Job01_StartsPausedOnPly_PlyGoResetsAndRunsRightOnTheGround()
    {
        MyDemoLevel level = new MyDemoLevel();
        level.m_fe.m_LVL_EXT = new Rect();
        // The first level's start is moved to x 2. The player is still at 0 on the PLY screen and
        // at 2 right after PLY_GO, so PLY_GO puts the player at the start point.
        level.m_manager.m_start_level[0] = new Vector3(2, 1, 0);
        level.Wait(1);
        Assert.True(On(level, S.PLY) && On(level, S.PLY_GO));
        Assert.False(On(level, S.LVL) || On(level, S.PLY_CO));
        Assert.Equal(0, At(level).x);

        level.ClickButton(S.PLY_GO);
        Assert.Empty(level.ShownFe());
        Assert.Equal(2, At(level).x, 1);
        level.Wait(1);
        Assert.True(At(level).x > 8);
        // 1.3 is the height at which the player stands on the ground; the jump and camera tests
        // compare against it as well.
        Assert.Equal(1.3f, At(level).y, 2);
        Assert.Equal("RUN", level.PlayerSprite());
    }

    [Fact]
    public void Job02_LevelSelectSetsTheLevelEverywhereAndShowsItsPlyScreen()
    {
        MyDemoLevel level = new MyDemoLevel();
        // With three start points, LVL_ON_V3 picks the third one, which is why the player is at x
        // 2 after PLY_GO.
        level.m_manager.m_start_level = new List<Vector3> { new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(2, 1, 0) };
        level.Wait(0);
        Assert.True(On(level, S.LVL) && On(level, S.LVL_ON_V3));
        level.ClickButton(S.LVL_ON_V3);
        Assert.True(On(level, S.PLY_BAS_V3) && On(level, S.PLY_TXT_V3));
        Assert.False(On(level, S.PLY_BAS_V1) || On(level, S.PLY_TXT_V1) || On(level, S.LVL));
        level.ClickButton(S.PLY_BCK);
        Assert.True(On(level, S.LVL) && !On(level, S.PLY));

        level.ClickButton(S.LVL_ON_V3);
        level.ClickButton(S.PLY_GO);
        Assert.Equal(2, At(level).x, 1);
        Assert.False(MyDemoLevel.Shown(level.m_hud.m_frm_v1));
    }

    [Fact]
    public void Job03_ClickJumps_HigherNearJmp_LandsOnTheGround_WallStops()
    {
        MyDemoLevel level = PlayWith((S.JMP, 11));
        // A ground block from x 19 to 20 that the player runs into; later the x stays near 18 and
        // no longer changes.
        level.AddGround(19, 20, 2);
        level.Wait(0.1f);
        // In the stub the screen is 800 by 480, so 400,240 is its centre, away from the corner
        // that pauses.
        level.Click(400, 240);
        Assert.Equal("JMP", level.PlayerSprite());
        // The peak minus the ground height of 1.3 gives the jump height alone. The second jump,
        // near the JMP trigger at 11, must be 2.1 to 2.4 times this.
        float high = Peak(level, 0.8f) - 1.3f;
        Assert.Equal(1.3f, At(level).y, 2);
        Assert.Equal("RUN", level.PlayerSprite());

        Assert.InRange(At(level).x, 6.5f, 11);
        level.Click(400, 240);
        float higher = Peak(level, 1.2f) - 1.3f;
        Assert.InRange(higher / high, 2.1f, 2.4f);

        level.Wait(1.5f);
        float x = At(level).x;
        Assert.InRange(x, 17.5f, 18.5f);
        level.Wait(0.5f);
        Assert.Equal(x, At(level).x);

        // a finger held down is one tap: one jump
        level = PlayWith();
        // In the stub, a finger held over several frames is Began on the first and Stationary
        // after that. The first peak rises above 2. The second Peak starts on the ground and stays
        // at 1.3, so no second jump occurs.
        Engine.SetTouches(new Vector2(400, 240));
        Assert.True(Peak(level, 0.8f) > 2);
        Assert.Equal(1.3f, Peak(level, 1), 2);
    }

    [Fact]
    public void Job04_TopRightClickPausesEverything_PlyCoGoesOnFromThere()
    {
        MyDemoLevel level = Play();
        level.Wait(0.5f);
        // 790,470 is the top-right corner of the 800 by 480 stub screen.
        level.Click(790, 470);
        Assert.True(On(level, S.PLY) && On(level, S.PLY_CO) && !On(level, S.PLY_GO));
        float x = At(level).x;
        GameObject run = level.m_manager.m_states[1];
        // The RUN sprite's frame must not advance while paused, just as the position must not
        // change.
        int frame = MyDemoLevel.ShownFrame(run);
        level.Wait(1);
        Assert.Equal(x, At(level).x);
        Assert.Equal(frame, MyDemoLevel.ShownFrame(run));

        level.ClickButton(S.PLY_CO);
        Assert.Empty(level.ShownFe());
        // PLY_CO resumes from the paused x instead of going back to the start point, as PLY_GO
        // does.
        Assert.Equal(x, At(level).x, 0);
        level.Wait(0.5f);
        Assert.True(At(level).x > x + 3);
    }

    [Fact]
    public void Job05_TurningPushStopTeleportAndFlyTriggers()
    {
        // LFT at 6 turns the player back below 3, and RGH at -4 turns the player right again past
        // 0.
        MyDemoLevel level = PlayWith((S.LFT, 6), (S.RGH, -4));
        Assert.True(Until(() => At(level).x < 3, 2));
        Assert.True(Until(() => At(level).x > 0, 2));

        level = PlayWith((S.PSH, 6));
        Assert.True(Until(() => level.PlayerSprite() == "PSH", 1));
        Assert.True(Until(() => At(level).x < 2, 3));
        // With KEY picked up first, PSH at 6 no longer pushes back, and both triggers end up
        // inactive.
        level = PlayWith((S.KEY, 3), (S.PSH, 6));
        level.Wait(1.5f);
        Assert.True(At(level).x > 10);
        Assert.False(Trigger(level, S.KEY).activeSelf || Trigger(level, S.PSH).activeSelf);

        level = PlayWith((S.STP, 8));
        level.Wait(1.5f);
        GameObject stp = Trigger(level, S.STP);
        // The player stops about 1.5 before the STP trigger. Moving the trigger to 11 moves the
        // stop to about 9.5, the same distance before it.
        Assert.InRange(At(level).x, 6.4f, 6.6f);
        Assert.Equal("STP", level.PlayerSprite());
        stp.transform.position = new Vector3(11, 1, 0);
        level.Wait(0.5f);
        Assert.InRange(At(level).x, 9.4f, 9.6f);
        level.Click(400, 240);
        // A click frees the player from the stop, and the player has no parent afterwards.
        Assert.Null(level.m_player.transform.parent);
        level.Wait(1);
        Assert.True(At(level).x > 12);

        // Reaching the TEL trigger at 6 puts the player near the other TEL trigger, at 40.
        level = PlayWith((S.TEL, 6), (S.TEL, 40));
        level.Wait(1);
        Assert.InRange(At(level).x, 40, 45);

        level = PlayWith((S.FLY, 6));
        level.Wait(1);
        Assert.Equal(5.02f, At(level).x, 1);
        Assert.Equal("FLY", level.PlayerSprite());
        float y = At(level).y;
        level.Wait(0.5f);
        Assert.True(At(level).y > y + 1);
        level.Click(400, 240);
        level.Wait(1);
        Assert.True(At(level).x > 10);
    }

    [Fact]
    public void Job06_ModeTriggersSwitchTheSprite_BikeIsPickedUpAndDroppedBack()
    {
        // Each mode trigger is tried on a new level, and each must switch to its own sprite.
        foreach ((S mode, string sprite) in new[] { (S.BYC, "RUN_BYC"), (S.SKT, "RUN_SKT"), (S.SRF, "RUN_SRF"), (S.HEL, "HEL"), (S.GUN, "RUN_GUN"), (S.HAM, "RUN_HAM") })
        {
            MyDemoLevel modes = PlayWith((mode, 6));
            modes.Wait(1);
            Assert.Equal(sprite, modes.PlayerSprite());
        }

        MyDemoLevel level = new MyDemoLevel();
        // Starting at 31, the bike in m_animsH[0] is picked up, so it turns inactive. About a
        // second later the player runs on foot and the parked one in m_animsH[1] turns active.
        level.m_manager.m_start_level[0] = new Vector3(31, 1, 0);
        Go(level);
        GameObject bike = level.m_manager.m_animsH[0];
        GameObject parked = level.m_manager.m_animsH[1];
        Assert.True(bike.activeSelf && !parked.activeSelf);
        level.Wait(1);
        Assert.Equal("RUN_BYC", level.PlayerSprite());
        Assert.False(bike.activeSelf);
        level.Wait(1.2f);
        Assert.Equal("RUN", level.PlayerSprite());
        Assert.True(parked.activeSelf);
    }

    [Fact]
    public void Job07_VitaminsCountUpWithFxAndSound_PacksFillTheFrame_LivesShown()
    {
        MyDemoLevel level = Play();
        GameObject vitFx = level.m_manager.m_fxs[0];
        Assert.True(Until(() => MyDemoLevel.Shown(vitFx), 1));
        Assert.True(vitFx.GetComponent<AudioSource>().isPlaying);
        // The vitamin FX is shown at x 4, where the first vitamin of the first level is picked up.
        Assert.Equal(4, vitFx.transform.position.x);
        Assert.InRange(level.Vitamins(), 0, 4);
        level.Wait(0.5f);
        Assert.Equal(5, level.Vitamins());
        Assert.Equal(6, level.Lives());
        Assert.True(Until(() => level.Packs() == 1, 2));
        Assert.True(MyDemoLevel.Shown(level.m_hud.m_pck_v1));

        level = new MyDemoLevel();
        level.m_controller.m_triggers.Clear();
        // The pack's m_PCK_num of 3 selects the frame m_pck_v3 in the HUD.
        level.AddTrigger(S.PCK, 4, 1).AddComponent<MyPckData>().m_PCK_num = 3;
        Go(level).Wait(1);
        Assert.True(MyDemoLevel.Shown(level.m_hud.m_pck_v3) && level.Packs() == 1);

        level = new MyDemoLevel();
        GameObject treasure = MyDemoLevel.Quad("Treasure", null, 14, 1);
        level.m_manager.m_animsH.Add(treasure);
        level.m_controller.m_triggers.Clear();
        level.AddTrigger(S.SAR, 4, 1);
        level.AddTrigger(S.SEM, 7, 1);
        level.AddTrigger(S.BUT, 10, 1);
        level.AddTrigger(S.TRS, 13, 1);
        Go(level);
        Assert.False(treasure.activeSelf);
        // SAR, SEM, BUT and TRS each show their FX once reached, and TRS also turns on the
        // treasure object that was inactive.
        Assert.Equal(new HashSet<S> { S.SAR, S.SEM, S.BUT, S.TRS }, FxShown(level, 2));
        Assert.True(treasure.activeSelf);
    }

    [Fact]
    public void Job08_FallCostsALifeAndRestartsAtRes_ObstacleKillsOnLevel1_LastLifeLoses()
    {
        MyDemoLevel level = Play();
        // The first level's fall costs one of six lives. Play restarts near x 8, and the 5
        // vitamins count is kept.
        Assert.True(Until(() => level.Lives() == 5, 4));
        Assert.InRange(At(level).x, 7.9f, 8.1f);
        Assert.Equal(5, level.Vitamins());
        Assert.Equal(0, level.Packs());
        Assert.Empty(level.ShownFe());

        level = new MyDemoLevel();
        // On level index 1, this block with a MyStateData kills the player instead of stopping
        // them, as the lives drop to 5 again.
        level.AddGround(14, 15, 2).AddComponent<MyStateData>();
        Go(level, 1);
        Assert.True(Until(() => level.Lives() == 5, 3));
        Assert.InRange(At(level).x, 7.9f, 8.1f);

        level = PlayHard();
        Assert.Equal(2, level.Lives());
        Assert.True(Until(() => On(level, S.LOS), 8));
        Assert.True(On(level, S.LOS_AGN) && On(level, S.LOS_BCK) && On(level, S.LOS_EXT));
        level.ClickButton(S.LOS_AGN);
        Assert.Empty(level.ShownFe());
        // LOS_AGN restarts at x 0 with the two lives of this difficulty, not the 0 left.
        Assert.Equal(0, At(level).x, 1);
        Assert.Equal(2, level.Lives());
        Assert.True(Until(() => On(level, S.LOS), 8));
        level.ClickButton(S.LOS_BCK);
        Assert.True(On(level, S.PLY) && On(level, S.PLY_GO));
    }

    [Fact]
    public void Job09_EndShowsWinWithItsStarsInTurn_WinButtonsGoOn()
    {
        MyDemoLevel level = new MyDemoLevel();
        level.m_manager.m_start_level[0] = new Vector3(50, 1, 0);
        level.m_controller.m_triggers.Clear();
        level.AddTrigger(S.STP, 53, 1);
        level.AddTrigger(S.END, 60, 1);
        Go(level);
        // 90 vitamins and 5 packs are given through the HUD directly, and the test expects the
        // full run of three stars for them. The second run at 55 gets only one star.
        for (int i = 0; i < 90; i++) { level.m_hud.Do_VIT(); }
        for (int i = 0; i < 5; i++) { level.m_hud.Do_PCK(0); }
        level.Wait(16);
        // The click frees the player from the STP trigger at 53, so the END trigger at 60 can be
        // reached.
        level.Click(400, 240);
        Assert.True(Until(() => On(level, S.WIN), 3));
        Assert.True(On(level, S.WIN_LVL_V2) && On(level, S.WIN_BCK));
        // WIN_LVL_V2 is shown, not V3, for the first level; the second run clicks it and starts at
        // 55 with no frame shown.
        Assert.False(On(level, S.WIN_STR_V1) || On(level, S.WIN_LVL_V3));
        GameObject fan = level.m_fe.m_fans[0];
        level.Wait(0.1f);
        Assert.True(MyDemoLevel.Shown(fan) && fan.GetComponent<AudioSource>().isPlaying);
        level.Wait(0.5f);
        // Stars appear one at a time, about a second apart: the first by 0.6 s, the second after
        // one more second, the third after another.
        Assert.True(On(level, S.WIN_STR_V1) && !On(level, S.WIN_STR_V2));
        level.Wait(1);
        Assert.True(On(level, S.WIN_STR_V2) && !On(level, S.WIN_STR_V3));
        level.Wait(1);
        Assert.True(On(level, S.WIN_STR_V3));
        level.ClickButton(S.WIN_BCK);
        Assert.True(On(level, S.LVL));

        level = new MyDemoLevel();
        level.m_manager.m_start_level[0] = new Vector3(55, 1, 0);
        Go(level);
        Assert.True(Until(() => On(level, S.WIN), 3));
        level.Wait(2);
        Assert.True(On(level, S.WIN_STR_V1) && !On(level, S.WIN_STR_V2));
        level.ClickButton(S.WIN_LVL_V2);
        Assert.Empty(level.ShownFe());
        Assert.Equal(55, At(level).x, 0);
        Assert.False(MyDemoLevel.Shown(level.m_hud.m_frm_v1));
    }

    [Fact]
    public void Job10_OptionsTurnSoundsAndMusicOff_DifficultySetsLivesAtTheNextRestart()
    {
        MyDemoLevel level = Ply(new MyDemoLevel());
        level.ClickButton(S.PLY_OPT);
        Assert.True(On(level, S.OPT_SND_V1) && On(level, S.OPT_SND_V2) && On(level, S.OPT_DIF_V1));
        Assert.False(On(level, S.OPT_DIF_V2) || On(level, S.OPT_DIF_V3));
        // The click sound sits on the camera and the music on the player. OPT_SND_V1 sets only the
        // first to volume 0 and OPT_SND_V2 only the second, and clicking V1 again sets it back to
        // 1.
        AudioSource click = level.m_camera.GetComponent<AudioSource>();
        AudioSource music = level.m_player.GetComponent<AudioSource>();
        level.ClickButton(S.OPT_SND_V1);
        Assert.False(On(level, S.OPT_SND_V1));
        Assert.Equal(0, click.volume);
        Assert.Equal(1, music.volume);
        level.ClickButton(S.OPT_SND_V2);
        Assert.False(On(level, S.OPT_SND_V2));
        Assert.Equal(0, music.volume);
        level.ClickButton(S.OPT_SND_V1);
        Assert.Equal(1, click.volume);
        level.ClickButton(S.OPT_DIF_V2);
        Assert.True(On(level, S.OPT_DIF_V2) && !On(level, S.OPT_DIF_V1));
        level.ClickButton(S.OPT_BCK);
        Assert.True(On(level, S.PLY));
        // The lives still show 6 after OPT_DIF_V2 and change to 4 only after PLY_GO.
        Assert.Equal(6, level.Lives());
        level.ClickButton(S.PLY_GO);
        Assert.Equal(4, level.Lives());
    }

    [Fact]
    public void Job11_HelpShowsTheHelpOfTheLevelPlayed()
    {
        MyDemoLevel level = Ply(new MyDemoLevel());
        level.ClickButton(S.PLY_HLP);
        Assert.True(On(level, S.HLP) && On(level, S.HLP_V1) && On(level, S.HLP_BCK));
        Assert.False(On(level, S.HLP_V2) || On(level, S.HLP_V3) || On(level, S.HLP_V4));
        level.ClickButton(S.HLP_BCK);
        Assert.True(On(level, S.PLY) && !On(level, S.HLP));

        level.ClickButton(S.PLY_BCK);
        // After returning to LVL, the fourth level's help shows only HLP_V4, so help follows the
        // level selected.
        level.ClickButton(S.LVL_ON_V4);
        level.ClickButton(S.PLY_HLP);
        Assert.True(On(level, S.HLP_V4));
        Assert.False(On(level, S.HLP_V1) || On(level, S.HLP_V2) || On(level, S.HLP_V3));
    }

    [Fact]
    public void Job12_ExitButtonsQuit()
    {
        MyDemoLevel level = new MyDemoLevel();
        level.Wait(0);
        level.ClickButton(S.LVL_EXT);
        Assert.True(Engine.QuitCalled);

        level = Ply(new MyDemoLevel());
        // A new MyDemoLevel starts with QuitCalled false again, so each exit button is checked on
        // its own.
        Assert.False(Engine.QuitCalled);
        level.ClickButton(S.PLY_EXT);
        Assert.True(Engine.QuitCalled);

        level = PlayHard();
        Assert.True(Until(() => On(level, S.LOS), 8));
        level.ClickButton(S.LOS_EXT);
        Assert.True(Engine.QuitCalled);
    }

    [Fact]
    public void Job13_CameraFollowsWithinTheLimitsPassed_AndShiftsWhileFiring()
    {
        MyDemoLevel level = new MyDemoLevel();
        // With this camera limit added, the camera follows the player at 1.3 until the GUN and FIR
        // triggers. Then it drops to y -5 while the player stays at 1.3, and it moves 8 to 11
        // ahead in x.
        level.m_manager.m_camera_limits.Add(new Vector3(10, -10, -2));
        level.m_controller.m_triggers.Clear();
        level.AddTrigger(S.GUN, 13, 1);
        level.AddTrigger(S.FIR, 16, 1);
        Go(level).Wait(0.8f);
        Transform camera = level.m_camera.transform;
        Assert.Equal(At(level).x, camera.position.x, 0);
        Assert.Equal(1.3f, camera.position.y, 1);

        level.Wait(1.2f);
        Assert.Equal(-5, camera.position.y, 1);
        Assert.Equal(1.3f, At(level).y, 1);
        Assert.InRange(At(level).x, 14, 15);
        Assert.InRange(camera.position.x - At(level).x, 8, 11);
    }

    [Fact]
    public void Job14_SpriteFramesStepMirrorLeftOneShotHidesHudDigitHolds()
    {
        MyDemoLevel level = new MyDemoLevel();
        level.AddTrigger(S.LFT, 10, 1);
        Go(level);
        GameObject run = level.m_manager.m_states[1];
        GameObject vitFx = level.m_manager.m_fxs[0];
        Assert.True(Until(() => MyDemoLevel.Shown(vitFx), 1));
        int frame = MyDemoLevel.ShownFrame(run);
        int steps = 0;
        Until(() => { steps += MyDemoLevel.ShownFrame(run) != frame ? 1 : 0; frame = MyDemoLevel.ShownFrame(run); return false; }, 0.5f);
        // 9 to 11 frame changes in 0.5 s means the RUN sprite steps about 20 times a second.
        Assert.InRange(steps, 9, 11);
        // The vitamin FX plays once and hides, while the HUD's ones digit keeps the count of 5.
        Assert.False(MyDemoLevel.Shown(vitFx));
        Assert.Equal(5, MyDemoLevel.ShownFrame(level.m_hud.m_vit_one));

        Assert.True(Until(() => level.m_controller.IsGoingLeft(), 2));
        level.Wait(0.1f);
        Vector2[] uv = run.GetComponentInChildren<MeshFilter>().mesh.uv;
        // Running left mirrors the sprite by swapping the u coordinates, so the first vertex's x
        // is greater than the fourth's.
        Assert.True(uv[0].x > uv[3].x);
        Assert.Equal(5, MyDemoLevel.ShownFrame(level.m_hud.m_vit_one));
    }

    [Fact]
    public void Job15_AniStartsTheAnimInItsEffArea_ItsEndAtSljPlaysFxAndStartsTheHiddenAnim()
    {
        MyDemoLevel level = new MyDemoLevel();
        level.m_manager.m_start_level[0] = new Vector3(24, 1, 0);
        Go(level);
        GameObject pushed = level.m_manager.m_anims[0];
        GameObject hidden = level.m_manager.m_anims[1];
        Assert.False(MyDemoLevel.Shown(hidden));
        level.Wait(0.5f);
        // Starting at 24, the first anim rises to about y 5 within half a second. SLJ's FX then
        // shows and both the anim and the trigger turn inactive.
        Assert.InRange(pushed.transform.position.y, 4.5f, 5.5f);
        Assert.Contains(S.SLJ, FxShown(level, 1));
        Assert.False(pushed.activeSelf || Trigger(level, S.SLJ).activeSelf);
        level.Wait(0.5f);
        Assert.True(MyDemoLevel.Shown(hidden));
        // The anim in m_anims[1] was hidden from the start and appears only after SLJ, beyond x
        // 30.5.
        Assert.True(hidden.transform.position.x > 30.5f);
    }

    [Fact]
    public void Job16_ParallaxGradientAndDecorationMove()
    {
        MyDemoLevel level = Play();
        GameObject parallax = ((MyParallaxController)UnityEngine.Object.FindObjectsOfType(typeof(MyParallaxController))[0]).gameObject;
        MyLesnikAnim lesnik = (MyLesnikAnim)UnityEngine.Object.FindObjectsOfType(typeof(MyLesnikAnim))[0];
        level.Wait(1);
        Vector3 camera = level.m_camera.transform.position;
        // The parallax layer moves at half the camera's x, and the decoration stays at 7 until its
        // m_dtx is set.
        Assert.Equal(camera.x * 0.5f, parallax.transform.position.x, 0);
        Assert.Equal(7, lesnik.transform.position.x, 0);
        lesnik.m_dtx = 100;
        Assert.True(Until(() => lesnik.transform.position.x < 6, 1));

        level = new MyDemoLevel();
        level.m_manager.m_start_parallax = new List<Vector3> { new Vector3(0, 5, 0) };
        Go(level, 1).Wait(0.5f);
        parallax = ((MyParallaxController)UnityEngine.Object.FindObjectsOfType(typeof(MyParallaxController))[0]).gameObject;
        // With a start parallax y of 5, the layer's y is 3 plus half the camera's offset from 5. A
        // camera at y 1.3 would give 3 + (1.3 - 5) × 0.5 = 1.15.
        Assert.Equal(3 + (level.m_camera.transform.position.y - 5) * 0.5f, parallax.transform.position.y, 2);

        Mesh sky = null;
        foreach (MeshFilter f in UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter))) { if (f.gameObject.name == "Gradient Plane") { sky = f.mesh; } }
        MyGradientBackground gradient = level.m_camera.GetComponent<MyGradientBackground>();
        level.m_camera.transform.position = new Vector3(705, 1, -10);
        level.Wait(0);
        // Vertex 0 holds the top colour and vertex 2 the bottom. At camera x 705 the top is
        // halfway from m_colorTop1 to m_colorTop2. At 800 both colours are fully the second ones.
        Assert.Equal(Color.Lerp(gradient.m_colorTop1, gradient.m_colorTop2, 0.5f).b, sky.colors[0].b, 3);
        level.m_camera.transform.position = new Vector3(800, 1, -10);
        level.Wait(0);
        Assert.Equal(gradient.m_colorBottom2.r, sky.colors[2].r, 3);
        Assert.Equal(gradient.m_colorTop2.b, sky.colors[0].b, 3);
    }
}
