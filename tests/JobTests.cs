using System.Collections.Generic;
using UnityEngine;
using Xunit;
using S = MyScene.MyLayerState;

// The engine's world is one: no two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, played on the demo level as the example joins the scripts.
public class JobTests
{
    public static MyDemoLevel Play(int p_level = 0)
    {
        MyDemoLevel level = new MyDemoLevel();
        level.Wait(0);
        level.ClickButton(S.LVL_ON_V1 + p_level);
        level.ClickButton(S.PLY_GO);
        return level;
    }

    public static bool On(MyDemoLevel p_level, S p_state) { return MyDemoLevel.Shown(p_level.Fe(p_state)); }

    public static Vector3 At(MyDemoLevel p_level) { return p_level.m_player.transform.position; }

    [Fact]
    public void Job01_StartsPausedOnPly_PlyGoResetsAndRunsRightOnTheGround()
    {
        MyDemoLevel level = new MyDemoLevel();
        level.m_fe.m_LVL_EXT = new Rect();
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
        Assert.Equal(1.3f, At(level).y, 2);
        Assert.Equal("RUN", level.PlayerSprite());
    }
}
