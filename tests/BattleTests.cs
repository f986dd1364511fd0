using System.Linq;
using UnityEngine;
using Xunit;

// A stage battle: the party enters stage 1 of quest 1 as the big map sends it, picks its members,
// moves, attacks the enemy through the stage's states and wins; the enemy acts on its turn.
public class BattleTests
{
    // What the stage's scene holds when its level loads: the stage info with its grid (party tiles
    // Tile_0_0..2), the camera and the units loader with the party's and the enemy's placements.
    class StageScene : MonoBehaviour
    {
        public static string enemyTile = "Tile_2_1";

        void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName != "Map_ForestRoad") return;
            GameObject root = new GameObject("Stage_ForestRoad");
            root.SetActive(false);
            StageInfo info = root.AddComponent<StageInfo>();
            info.gridManager = Child(root, "GridManager").AddComponent<GridManager>();
            info.gridManager.width = info.gridManager.length = 6;
            info.gridManager.placementTiles = new[] { "Tile_0_0", "Tile_0_1", "Tile_0_2" };
            info.unitsLoader = Child(root, "UnitsLoader").AddComponent<UnitsLoader>();
            for (int i = 1; i <= 3; i++) Place(info.unitsLoader, i, "Tile_0_" + (i - 1));
            Place(info.unitsLoader, 11, enemyTile).gameObject.AddComponent<AIInfo>();
            GameObject cam = Child(root, "CameraControl");
            CameraControl control = cam.AddComponent<CameraControl>();
            control.mainCam = Child(cam, "MainCamera").AddComponent<Camera>();
            control.actionCam = Child(cam, "ActionCamera").AddComponent<Camera>();
            info.cameraControl = control;
            root.SetActive(true);
        }

        static UnitInfo Place(UnitsLoader loader, int role, string tile)
        {
            UnitInfo unit = Child(loader.gameObject, "Role" + role).AddComponent<UnitInfo>();
            unit.m_GUID = unit.m_ArmyGUID = role;
            unit.m_TitleName = tile;
            return unit;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }
    }

    // A range shape: one box collider a tile, at these (row, column) offsets from its centre.
    static void RangePrefab(string name, params (int r, int c)[] cells)
    {
        GameObject prefab = Prefab("Fight/" + name);
        if (prefab.transform.childCount > 0) return;
        foreach (var (r, c) in cells)
        {
            GameObject box = new GameObject("Box");
            box.transform.parent = prefab.transform;
            box.transform.localPosition = new Vector3(c * 2f, 0f, r * 2f);
            box.AddComponent<BoxCollider>().size = new Vector3(1.8f, 2f, 1.8f);
        }
    }

    static GameObject Prefab(string path)
    {
        return (GameObject)Resources.Load(Utility.LanguageTypeToFolderString(EOA4Application.instance.m_NowLanguageType) + "/" + path);
    }

    // A screen's prefab with n slots in each of these arrays or lists (blank children of the element type).
    static void Slots<T>(int n, params string[] fields) where T : Component
    {
        T gui = Prefab("GUI/" + typeof(T).Name).GetComponent<T>();
        foreach (string name in fields)
        {
            System.Reflection.FieldInfo f = typeof(T).GetField(name);
            System.Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
            System.Array items = System.Array.CreateInstance(type, n);
            for (int i = 0; i < n; i++)
            {
                GameObject slot = new GameObject(name + i);
                slot.transform.parent = gui.transform;
                items.SetValue(type == typeof(Transform) ? slot.transform : slot.AddComponent(type), i);
            }
            f.SetValue(gui, f.FieldType.IsArray ? items : System.Activator.CreateInstance(f.FieldType, items));
        }
    }

    static StageSystem EnterStage()
    {
        GameRun.Start();
        GameRun.LoadTables();
        // The UI root's own camera, which the first scene holds beside the world camera.
        Transform uiRoot = EOA4Application.instance.transform.Find("UI Root");
        new GameObject("UICamera").AddComponent<Camera>().transform.parent = uiRoot;
        RangePrefab("Range_Single", (0, 0));
        RangePrefab("Range_Near1", (0, 1), (1, 0), (0, -1), (-1, 0));
        RangePrefab("Range_Near2", (0, 1), (1, 0), (0, -1), (-1, 0), (0, 2), (2, 0), (0, -2), (-2, 0), (1, 1), (1, -1), (-1, 1), (-1, -1));
        Slots<UIHUD>(3, "Buttons", "SpriteIcons", "SpriteMasks", "SpriteSelectMarks", "SpriteArmyIcons");
        Slots<UIUnitInfo>(5, "PentagonPoints", "skillIcon", "skillAttrIcon");
        foreach (UILabel label in Prefab("GUI/UIStory").GetComponent(System.Type.GetType("UIStory, Game")).GetComponentsInChildren<UILabel>(true))
        {
            label.maxLineCount = 3;
            label.width = 640;
        }
        UICommand command = Prefab("GUI/UICommand").GetComponent<UICommand>();
        command.btnStandby.GUID = -1;
        if (command.pages.Length == 0)
            command.pages = Enumerable.Range(1, 5).Select(n =>
            {
                UICommand.Page page = new UICommand.Page { root = new GameObject("Page" + n).transform };
                page.root.parent = command.transform;
                page.root.gameObject.AddComponent<TweenScale>();
                page.nodes = Enumerable.Range(0, n).Select(i => { Transform node = new GameObject("Node" + i).transform; node.parent = page.root; return node; }).ToArray();
                return page;
            }).ToArray();
        if (Prefab("GUI/UIShowPic").GetComponent<UIPlayTween>() == null) Prefab("GUI/UIShowPic").AddComponent<UIPlayTween>();
        new GameObject("StageScene").AddComponent<StageScene>();
        Object.DontDestroyOnLoad(GameObject.Find("StageScene"));
        EOA4Application.instance.m_GameDataSystem.NewGame();
        EOA4Application.instance.m_QuestSystem.NewGame();
        for (int i = 1; i <= 3; i++) EventCommand.AddToRoleAbilityList(i);
        EventCommand.SetLeader(1);
        EventCommand.AcceptQuest(1);
        EventCommand.EnterStage(1, 1);
        GameRun.Until(() => GameRun.State() == "RoleListState");
        return EOA4Application.instance.m_StageSystem;
    }

    // The first round's help page is a story: the player clicks through it.
    static void Until(string state)
    {
        GameRun.Until(() =>
        {
            if (GameRun.State() == "StoryState") UICamera.Click(GameObject.Find("UIStory/background"));
            return GameRun.State() == state;
        });
    }

    [Fact]
    public void ThePartyEntersTheStageMovesAttacksAndWins()
    {
        StageSystem stage = EnterStage();
        GameRun.Click("UIRoleList/ok");
        GameRun.Until(() => GameRun.State() == "SelectRolesState");
        GameRun.Click("UISelectRoles/startBattle");
        Until("MoveState");
        UnitTB rowan = stage.getControlledUnit();
        Assert.Equal(1, rowan.GetRoleID());
        GameRun.Click("Tile_1_1");
        GameRun.Wait(1);
        Assert.Equal("Tile_1_1", rowan.occupiedTile.name);
        UnitTB bandit = stage.getUnit(11);
        GameRun.Click("buttonPattern(Clone)");
        Assert.Equal("SelectTargetState", GameRun.State());
        GameRun.Click("Tile_2_1");
        GameRun.Wait(3);
        Assert.True(bandit.HP() < bandit.MaxHP());
        Assert.True(rowan.IsActionCompleted());
        // Rowan strikes each player turn, the others stand by, until the bandit falls.
        GameRun.Until(() =>
        {
            string state = GameRun.State();
            if (state == "StoryState") UICamera.Click(GameObject.Find("UIStory/background"));
            else if (state == "OKCancelBoxState") GameRun.Click("UIOKCancelBox/ButtonOK");
            else if (state == "MoveState" && stage.isPlayerPhase() && stage.getControlledUnit() != null && !stage.getControlledUnit().IsActionCompleted())
            {
                if (GameObject.Find("btnStandby") == null) return false;
                if (stage.getControlledUnit() == rowan) { GameRun.Click("buttonPattern(Clone)"); GameRun.Click(bandit.occupiedTile.name); }
                else GameRun.Click("btnStandby");
            }
            return state == "StageClearState";
        }, 120);
        Assert.True(bandit.IsDestroyed());
        Assert.Equal(STAGE_STATUS.SUCCESS, stage.stageStatus);
    }
}
