using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Travel on the big map after a new game: the party walks the open roads from zone to zone and enters quest 1's stage at zone 2.
public class TravelTests
{
    // A new game, its story skipped, up to the big map (one node a zone row, a road from each to the next).
    static BigMapControl NewGame(Action beforeMap = null)
    {
        GameRun.Start();
        Art.Hold();
        GameRun.NewGameToBigMap(beforeMap);
        return GameObject.Find("MapControl").GetComponent<BigMapControl>();
    }

    static BigMapState Map() { return (BigMapState)EOA4Application.instance.GetGameStateByName("BigMapState"); }

    static void Walk(string node)
    {
        GameRun.Click(node);
        Assert.True(Map().isMoving);
        GameRun.Until(() => !Map().isMoving);
    }

    // A third zone past zone 2 (a road 2-3), opened by the story or not.
    static BigMapControl ThreeZones(bool open)
    {
        return NewGame(() =>
        {
            GameDataDB.ZoneDB.AddData(new ZoneDBF { GUID = 3, ZoneName = 10502, StageChapter = 1 });
            if (open) EOA4Application.instance.m_GameDataSystem.enableNodeID.Add(3);
        });
    }

    [Fact]
    public void ThePartyWalksToZone2AndEntersQuest1sStage()
    {
        BigMapControl map = NewGame(StageFixture.Prepare);
        EOA4Application app = EOA4Application.instance;
        Assert.Null(GameObject.Find("UIStageList"));
        Assert.NotNull(GameObject.Find("UIQuestIcon/MainQuestIcon2"));
        Walk("Node2");
        Assert.Equal(2, app.m_GameDataSystem.nowNodeID);
        Assert.Equal(map.moveObject.transform.position, GameObject.Find("Node2").transform.position + new Vector3(0f, -1.75f, 1.75f));
        GameRun.Click("UIStageList/StageButtons");
        GameRun.Until(() => GameRun.State() == "RoleListState");
    }

    // The avatar stays with the moving object on a walk to zone 2 and back; once the map is moved away (as a drag
    // moves it), Return brings the moving object back over the avatar.
    [Fact]
    public void TheAvatarKeepsWithTheMovingObjectAndReturnComesBackOverIt()
    {
        BigMapControl map = NewGame();
        Transform avatar = ((GameObject)typeof(BigMapState).GetField("avatar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Map())).transform;
        Transform moving = map.moveObject.transform;
        Walk("Node2");
        GameRun.Wait(0.1f);
        Assert.True(Vector3.Distance(avatar.position, moving.position) < 0.01f);
        Walk("Node1");
        GameRun.Wait(0.1f);
        Assert.True(Vector3.Distance(avatar.position, moving.position) < 0.01f);
        moving.localPosition = new Vector3(2.2f, 0f, -3.3f);
        GameRun.Click("UIBigMapMenu/buttonReturn");
        GameRun.Wait(1.5f);
        Vector3 ground = new Vector3(1f, 0f, 1f);
        Assert.True(Vector3.Distance(Vector3.Scale(avatar.position, ground), Vector3.Scale(moving.position, ground)) < 0.01f);
    }

    [Fact]
    public void AZoneNotOpenedHasNoNodeNorRoadToWalk()
    {
        BigMapControl map = ThreeZones(false);
        Assert.Null(GameObject.Find("Node3"));
        Assert.False(map.allPaths[1].gameObject.activeSelf);
        Walk("Node2");
        Assert.Null(GameObject.Find("Node3"));
    }

    [Fact]
    public void TheWalkTakesEveryRoadOnTheWayAndComesBackTheSameRoads()
    {
        BigMapControl map = ThreeZones(true);
        GameRun.Click("Node3");
        GameRun.Click("Node2"); // a click while walking is not heeded
        GameRun.Until(() => !Map().isMoving);
        Assert.Equal(2, map.allMoveCount);
        Assert.Equal(3, EOA4Application.instance.m_GameDataSystem.nowNodeID);
        Assert.Null(GameObject.Find("UIStageList"));
        Walk("Node1");
        Assert.Equal(2, map.allMoveCount);
        Assert.Equal(1, map.GetNowNode().ZoneDBFGUID);
    }

    // On a keyboard, with no finger on the screen, the arrow keys and WASD move the map.
    [Fact]
    public void TheKeysMoveTheMap()
    {
        BigMapControl map = NewGame();
        Transform moving = map.moveObject.transform;
        moving.localPosition = Vector3.zero;
        Input.SetKey(KeyCode.A, true);
        Input.SetKey(KeyCode.UpArrow, true);
        GameRun.Wait(0.1f);
        Input.SetKey(KeyCode.A, false);
        Input.SetKey(KeyCode.UpArrow, false);
        PlayerLoop.Frame();
        Assert.True(moving.localPosition.x > 0.5f && moving.localPosition.z < -0.5f);
    }
}
