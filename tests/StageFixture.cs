using System.Linq;
using UnityEngine;

// The stage 1 fixture: what its scene and the missing prefabs hold, and the way the big map sends the party in.
static class StageFixture
{
    // What the stage's scene holds when its level loads: the stage's info with its grid
    // (party tiles Tile_0_0..2), the camera and the units loader with the party's (unless placesParty is off)
    // and the enemy's placements.
    class StageScene : MonoBehaviour
    {
        public bool placesParty = true;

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
            if (placesParty) for (int i = 1; i <= 3; i++) Place(info.unitsLoader, i, "Tile_0_" + (i - 1));
            Place(info.unitsLoader, 11, "Tile_2_1").gameObject.AddComponent<AIInfo>();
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
        GameObject prefab = Art.Prefab("Fight/" + name);
        if (prefab.transform.childCount > 0) return;
        foreach (var (r, c) in cells)
        {
            GameObject box = new GameObject("Box");
            box.transform.parent = prefab.transform;
            box.transform.localPosition = new Vector3(c * 2f, 0f, r * 2f);
            box.AddComponent<BoxCollider>().size = new Vector3(1.8f, 2f, 1.8f);
        }
    }

    // A screen's prefab with n slots in each of these arrays or lists.
    public static void Slots<T>(int n, params string[] fields) where T : Component
    {
        Art.Slots(Art.Prefab("GUI/" + typeof(T).Name).GetComponent<T>(), n, fields);
    }

    // What the stage's scene and the prefabs its screens use hold.
    public static void Prepare()
    {
        Art.Hold();
        // A fresh process has no stage listening yet: drop the handlers of earlier tests' stages, which never stopped.
        UnitTB.onUnitCreatedE = UnitTB.onUnitDestroyedE = UnitTB.onActionCompletedE = null;
        Tile.onMouseEnter = Tile.onMouseExit = Tile.onMouseOver = null;
        Tile.onMouseDown = Tile.onMouseUp = null;
        RangePrefab("Range_Single", (0, 0));
        RangePrefab("Range_Near1", (0, 1), (1, 0), (0, -1), (-1, 0));
        RangePrefab("Range_Near2", (0, 1), (1, 0), (0, -1), (-1, 0), (0, 2), (2, 0), (0, -2), (-2, 0), (1, 1), (1, -1), (-1, 1), (-1, -1));
        Slots<UIHUD>(3, "Buttons", "SpriteIcons", "SpriteMasks", "SpriteSelectMarks", "SpriteArmyIcons");
        Slots<UIUnitInfo>(5, "PentagonPoints", "skillIcon", "skillAttrIcon");
        Slots<UIStageMap>(3, "VictoryInfos", "LoseInfos", "BonusInfos", "VictoryInfoTexts", "VictoryTexts", "LoseInfoTexts", "LoseTexts", "BonusInfoTexts", "BonusTexts");
        UICommand command = Art.Prefab("GUI/UICommand").GetComponent<UICommand>();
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
        if (Art.Prefab("GUI/UIShowPic").GetComponent<UIPlayTween>() == null) Art.Prefab("GUI/UIShowPic").AddComponent<UIPlayTween>();
        UIStageClear clear = Art.Prefab("GUI/UIStageClear").GetComponent<UIStageClear>();
        if (clear.victoryInfos.Length == 0)
        {
            Slots<UIStageClear>(2, "victoryInfos", "bonusInfos");
            foreach (UISprite info in clear.victoryInfos.Concat(clear.bonusInfos)) Art.Kids(info, "Label(Info)", "Sprite(Victory)");
            Art.Kids(clear.roleInfo, "Sprite(RolePic)", "Sprite(Roleoccupation)", "Label(RoleName)", "Label(LV)", "Label(PlusEXP)", "Sprite(LevelUp)", "Progress Bar(EXP)");
            Art.Kids(clear.roleInfo.transform.Find("Progress Bar(EXP)"), "Label(EXP)");
            clear.gameObject.SetActive(false);
        }
        Object.DontDestroyOnLoad(new GameObject("StageScene", typeof(StageScene)));
    }

    // A new game's party sent from zone 2 into stage 1 of quest 1, as the big map sends it; a scene hook (a
    // behaviour) may change the stage's scene once it has loaded.
    public static StageSystem EnterStage(bool placeParty = true, System.Type sceneHook = null)
    {
        GameRun.Start();
        Prepare();
        Object.FindObjectOfType<StageScene>().placesParty = placeParty;
        if (sceneHook != null) Object.DontDestroyOnLoad(new GameObject("SceneHook", sceneHook));
        GameRun.NewParty();
        EOA4Application app = EOA4Application.instance;
        app.m_GameDataSystem.nowNodeID = 2;
        // As the big map sends the party in: from its state, with the backup save made first.
        app.m_GameDataSystem.currentState = "BigMapState";
        app.m_SaveloadSystem.Save(app.m_SaveloadSystem.GetBackupSaveFileName());
        EventCommand.EnterStage(1, 1);
        GameRun.Until(() => GameRun.State() == "RoleListState");
        return EOA4Application.instance.m_StageSystem;
    }

    // The party picks its members and the battle begins at the first player turn.
    public static StageSystem Battle()
    {
        StageSystem stage = EnterStage();
        StartBattle();
        return stage;
    }

    // The role list's choice is confirmed and the battle begins at the first player turn.
    public static void StartBattle()
    {
        GameRun.Click("UIRoleList/ok");
        GameRun.Until(() => GameRun.State() == "SelectRolesState");
        GameRun.Click("UISelectRoles/startBattle");
        Play(unit => false, "MoveState");
    }

    // Two members fall and the last, left at 1 HP, stands by until the enemy strikes him: the stage is lost.
    public static StageSystem Lose()
    {
        StageSystem stage = EOA4Application.instance.m_StageSystem;
        stage.getUnit(2).AddHP(-1000, false, false);
        stage.getUnit(3).AddHP(-1000, false, false);
        stage.getUnit(1).SetHP(1);
        Play(unit => false, "StageFailState", 60);
        return stage;
    }

    // Plays on until the state: the player clicks through stories and message boxes, and each unit of
    // the party acts by act when its command menu is up (false: it stands by).
    public static void Play(System.Func<UnitTB, bool> act, string state, float seconds = 30)
    {
        Play(act, () => GameRun.State() == state, seconds);
    }

    // Plays on, every member standing by, until the party's member with this role has its command menu up.
    public static UnitTB Turn(int role)
    {
        StageSystem stage = EOA4Application.instance.m_StageSystem;
        Play(unit => false, () => GameRun.State() == "MoveState" && stage.getControlledUnit() != null && stage.getControlledUnit().GetRoleID() == role
            && !stage.getControlledUnit().IsActionCompleted() && GameObject.Find("btnStandby") != null, 60);
        return stage.getControlledUnit();
    }

    public static void Play(System.Func<UnitTB, bool> act, System.Func<bool> done, float seconds)
    {
        StageSystem stage = EOA4Application.instance.m_StageSystem;
        GameRun.Until(() =>
        {
            string now = GameRun.State();
            if (done()) return true;
            if (now == "StoryState") UICamera.Click(GameObject.Find("UIStory/background"));
            else if (now == "OKCancelBoxState") GameRun.Click("UIOKCancelBox/ButtonOK");
            else if (now == "MoveState" && stage.isPlayerPhase() && stage.getControlledUnit() != null && !stage.getControlledUnit().IsActionCompleted()
                && GameObject.Find("btnStandby") != null && !act(stage.getControlledUnit())) GameRun.Click("btnStandby");
            return false;
        }, seconds);
    }
}

// The ending's scene (EndingScene): its scene array, with one scene whose cutscene plays for two seconds.
static class EndingFixture
{
    class EndingScene : MonoBehaviour
    {
        void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName != "EndingScene") return;
            GameObject root = new GameObject("SceneArray");
            root.SetActive(false);
            GameObject cut = new GameObject("Cutscene");
            cut.transform.parent = root.transform;
            WellFired.USSequencer sequencer = new GameObject("Sequencer").AddComponent<WellFired.USSequencer>();
            sequencer.transform.parent = cut.transform;
            sequencer.Duration = 2;
            SceneData scene = new SceneData { scene = new GameObject("Scene"), sceneName = "Ending_Harbor", cutscene = new[] { sequencer } };
            scene.scene.transform.parent = root.transform;
            root.AddComponent<SceneArray>().scenes = new[] { scene };
            root.SetActive(true);
        }
    }

    public static void Prepare()
    {
        Object.DontDestroyOnLoad(new GameObject("EndingScene", typeof(EndingScene)));
    }
}
