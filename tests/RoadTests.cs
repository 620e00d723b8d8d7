// The endless road: path search, laying tiles, coins and scenery, cleanup, and tiles dropping.
using System.Collections.Generic;
using System.Linq;
using ProD;
using UnityEngine;
using Xunit;

public class RoadTests
{
    /// <summary>No cell holds two tiles, and every tile ahead of the player follows one at -x or -y.</summary>
    static void AssertOneConnectedRoad(List<Vector3> road)
    {
        // No cell may appear twice; ahead keeps the tiles no further back than the player in x or
        // y.
        Assert.Equal(road.Count, road.Distinct().Count());
        Vector3 at = Play.At;
        List<Vector3> ahead = road.Where(c => c.x >= at.x && c.y >= at.y).ToList();
        Assert.Contains(at, ahead);
        // Each ahead tile but the player's needs one at -x or -y, and each step back lowers x + y
        // while staying ahead, so every ahead tile is reached from the player by +x and +y hops;
        // with the player at (20,20), a tile at (21,22) needs (20,22) or (21,21).
        Assert.All(ahead.Where(c => c != at), c => Assert.True(ahead.Contains(c - Play.X) || ahead.Contains(c - Play.Y), "no tile leads to " + c));
    }

    [Fact]
    public void RoadKeepsComingAheadWithCoinsAndSceneryAndIsCleanedUpBehind()
    {
        TGGameController game = Play.Start();
        PlayerPrefs.SetInt(TGLogicManager.USER_SHOWN_TUT_FEVER, 1);
        List<Vector3> start = Play.Road();
        // A fresh run lays 100 tiles from (20,20) to beyond x + y = 100, with 1 to 10 coins and
        // scenery on no road cell.
        Assert.Equal(100, start.Count);
        AssertOneConnectedRoad(start);
        Assert.Equal(new Vector3(20, 20, 0), start.OrderBy(c => c.x + c.y).First());
        Assert.True(start.Max(c => c.x + c.y) > 100);
        int coins = game.map.GetComponentsInChildren<TGCoin>().Length;
        Assert.InRange(coins, 1, 10);
        Assert.True(game.map.backgroundTransform.childCount > 0);
        Assert.DoesNotContain(game.map.backgroundTransform.GetComponentsInChildren<IsoObject>(), o => start.Contains(Play.Cell(o)));
        // 60 hops from x + y = 40 should reach about 100; at least 95 is asserted, with the camera
        // within 2 units of the player.
        Play.Run(60, 0.25f);
        Vector3 at = Play.At;
        Assert.True(at.x + at.y >= 95);
        Assert.True(Vector2.Distance(game.cam.transform.position, game.player.transform.position) < 2);
        Assert.True(game.map.GetAllCanReachTilesFromMap().Count >= 100);
        List<Vector3> road = Play.Road();
        // Behind x + y = 60 the road is removed while it reaches past 160, dropped tiles under
        // miscTiles stay under 20, and scenery more than 10 below the view is gone.
        Assert.DoesNotContain(road, c => c.x + c.y < 60);
        Assert.Contains(road, c => c.x + c.y > 160);
        Assert.True(game.miscTiles.childCount < 20);
        float bottom = ROHelper.ViewPortInCamWorldBounds().min.y - 10;
        Assert.DoesNotContain(game.map.backgroundTransform.GetComponentsInChildren<IsoObject>(), o => o.transform.position.y < bottom);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PathSearchStepsOnlyTowardPlusXAndPlusYAndGivesUpOnTargetsBehind()
    {
        TGMapController map = Play.Start().map;
        for (int i = 0; i < 5; i++)
        {
            Cell start = new Cell(new Address(2, 3)), target = new Cell(new Address(14, 11));
            Cell[] path = map.FindPathInCellMap(map.generateMapFromPos(start, 20, 20), start, target).ToArray();
            // From (2,3) to (14,11) takes 12 + 8 = 20 steps, each exactly one cell up in x or y;
            // the search runs five times.
            Assert.Equal(20, path.Length);
            Assert.Equal(target.address, path.Last().address);
            Address last = start.address;
            foreach (Cell c in path)
            {
                Assert.Equal(1, c.x - last.x + c.y - last.y);
                Assert.True(c.x >= last.x && c.y >= last.y);
                last = c.address;
            }
        }
        Cell from = new Cell(new Address(10, 10));
        // (4,15) lies at lower x than (10,10), so no +x/+y path exists and the search gives an
        // empty path.
        Assert.Empty(map.FindPathInCellMap(map.generateMapFromPos(from, 20, 20), from, new Cell(new Address(4, 15))));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RoadStaysOneConnectedRoadWithoutDoubleTilesAcrossSegments()
    {
        TGGameController game = Play.Start(4);
        PlayerPrefs.SetInt(TGLogicManager.USER_SHOWN_TUT_FEVER, 1);
        Play.Run(40, 0.25f);
        List<Vector3> road = Play.Road();
        AssertOneConnectedRoad(road);
        Assert.Contains(road, c => c.x > 60 && c.y > 60);
        // Counts the map's tileMap entries still parented to the map; they must match the road
        // tiles, so the dictionary and the scene agree.
        Assert.Equal(road.Count, game.map.tileMap.Values.Count(t => t != null && t.parent == game.map.transform));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TilesDropBehindThePlayerAndItsOwnTileDroppingIsRevivedFromTheDeadBlock()
    {
        TGGameController game = Play.Start();
        Play.Hop();
        Vector3 own = Play.At;
        Play.Wait(0.9f);
        // 0.9 s after one hop the start tile (20,20) has dropped into miscTiles while the player
        // can still move.
        Assert.False(Play.HasTile(new Vector3(20, 20, 0)));
        Assert.Equal(1, game.miscTiles.childCount);
        Assert.True(game.player.canMove);
        Play.Wait(0.6f);
        Transform block = game.deadBlock;
        // 0.6 s later the player's own tile becomes the deadBlock and control is lost; 1 s on, the
        // body is transparent and the revive menu is up.
        Assert.Equal(own, Play.Cell(block));
        Assert.False(game.player.canMove);
        Play.Wait(1f);
        Assert.Equal(0f, game.player.body.color.a);
        Assert.True(game.replayMenu.gameObject.activeSelf);
        Play.Tap("TGGameController.RelifeMenuTappedVideoAndGo");
        Play.AwaitControl();
        // block keeps the reference because the controller clears deadBlock; after the revive it
        // sits at height 0 and the player stands on it at height 1, fully shown.
        Assert.Equal(0f, block.GetComponent<IsoObject>().Position.z, 2);
        Play.Wait(4.5f);
        Assert.Null(game.deadBlock);
        Assert.True(game.player.canMove);
        Assert.Equal(0f, block.GetComponent<IsoObject>().Position.z, 2);
        Assert.Equal(1f, game.player.isoObject.Position.z, 2);
        Assert.Equal(1f, game.player.body.color.a);
        Assert.Equal(own, Play.Flat(game.player.isoObject.Position));
        Play.Hop();
        Play.Wait(0.5f);
        Assert.True(game.isGaming && game.player.canMove);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TilesDropFurthestFirstAndFasterAsEnergyFalls()
    {
        TGGameController game = Play.Start(2);
        for (int i = 0; i < 10; i++)
        {
            Play.Hop();
        }
        // After ten quick hops nothing drops for 1.4 s; by 2.2 s one tile has, the furthest back
        // at (20,20).
        Play.Wait(1.4f);
        Assert.Equal(0, game.miscTiles.childCount);
        Play.Wait(0.8f);
        Assert.Equal(1, game.miscTiles.childCount);
        Assert.Equal(new Vector3(20, 20, 0), Play.Cell(game.miscTiles.GetChild(0)));
        // Energy is forced down to 12 through reflection; within 0.6 s at least 3 tiles drop while
        // the player can still move.
        Play.Set(game, "targetCurrentValue", 12f);
        Play.Wait(0.6f);
        Assert.True(game.miscTiles.childCount >= 3);
        Assert.True(game.player.canMove);
        Assert.Empty(EngineHost.Errors);
    }
}
