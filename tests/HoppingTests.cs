using UnityEngine;
using Xunit;

public class HoppingTests
{
    [Fact]
    public void FirstHopStartsTheRunOnTheNextTile()
    {
        TGGameController game = Play.Start();
        Vector3 from = game.player.targetPos;
        Vector3 step = game.map.FindTileAt(from + new Vector3(1, 0, 0)) != null ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0);
        Play.Tap(step.x == 1 ? "TGGameController.RightButtonTapped" : "TGGameController.LeftButtonTapped");
        Play.Wait(0.2f);
        Assert.True(game.isGaming);
        Assert.Equal(from + step, TGUtility.IntlizeVector(game.player.isoObject.Position) - new Vector3(0, 0, 0));
        Assert.Empty(EngineHost.Errors);
    }
}
