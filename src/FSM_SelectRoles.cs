/*
 * Drives the pre-battle role placement screen. begin reuses the stage system's existing
 * UISelectRoles panel and wires its three buttons, the tile mouse callbacks and camera control. On
 * a fresh stage, with no current round in the backup, it immediately pushes RoleListState over
 * itself. When a round is already saved, it skips straight to StartBattleState. suspend and resume
 * hide or show the panel and unhook or rehook input while other states sit on top. Left-clicks on
 * placement tiles hand the tile to the stage system to place or swap a unit.
 */
using UnityEngine;

public class FSM_SelectRoles : FSM_State
{
    // Gui
    private UISelectRoles uiSelectRoles;

    public FSM_SelectRoles(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();
        Debug.Log("Select Role begin");

        // GUI
        uiSelectRoles = stageSystem.uiSelectRoles;
        uiSelectRoles.Show();
        connectEvent();
        // A saved current round means the battle is being resumed, so role selection is bypassed
        // by calling the start-battle handler directly.
        if (stageSystem.getBackupData().CurrentRound == null)
        {
            gameApplication.PushState("RoleListState");
        }
        else
        {
            OnStartBattleButtonClick(uiSelectRoles.startBattle.gameObject);
        }
    }

    public override void end()
    {
        disconnectEvent();
        uiSelectRoles.Hide();
        uiSelectRoles = null;
        Debug.Log("Select Role end");
    }

    public void OnStartBattleButtonClick(GameObject go)
    {
        // Replaces this state rather than stacking over it, so returning from the battle does not
        // come back to role selection.
        gameApplication.PushStateAndPopLastState("StartBattleState");
    }


    // 當角色按下角色列表時
    public void OnRoleListButtonClick(GameObject go)
    {
        gameApplication.PushState("RoleListState");
    }

    // 當點選關卡目標時
    public void OnStageMapButtonClick(GameObject go)
    {
        EOA4Application.instance.PushState("StageMapState");
    }
    

    public override void suspend()
    {
        uiSelectRoles.Hide();
        disconnectEvent();
    }
    public override void resume()
    {
        connectEvent();
        uiSelectRoles.Show();
    }

    /// <summary>
    /// connectEvent and disconnectEvent must stay symmetric. Each adds or removes the same three
    /// click handlers, the tile delegates via initDelegate or deinitDelegate, and turns camera
    /// control on or off.
    /// </summary>
    private void connectEvent()
    {
        UIEventListener.Get(uiSelectRoles.stageMap.gameObject).onClick += OnStageMapButtonClick;
        UIEventListener.Get(uiSelectRoles.startBattle.gameObject).onClick += OnStartBattleButtonClick;
        UIEventListener.Get(uiSelectRoles.roleList.gameObject).onClick += OnRoleListButtonClick;
        initDelegate();
        CameraControl.controled(true);
    }

    private void disconnectEvent()
    {
        UIEventListener.Get(uiSelectRoles.stageMap.gameObject).onClick -= OnStageMapButtonClick;
        UIEventListener.Get(uiSelectRoles.startBattle.gameObject).onClick -= OnStartBattleButtonClick;
        UIEventListener.Get(uiSelectRoles.roleList.gameObject).onClick -= OnRoleListButtonClick;
        deinitDelegate();
        CameraControl.controled(false);
    }

    protected override void onTileMouseEnter(Tile tile)
    {
        stageSystem.OnSelectRolesHoverEnter(tile);
    }

    protected override void onTileMouseExit(Tile tile)
    {
        stageSystem.OnSelectRolesHoverExit(tile);
    }

    protected override void onTileMouseOver(Tile tile)
    {
        stageSystem.OnSelectRolesHoverOver(tile);

    }

    /// <summary>
    /// Only the left button (0) acts, and only on tiles open for placement. An empty tile or one
    /// holding a player-faction unit goes to setPlacementUnit. A tile holding any other unit is
    /// ignored.
    /// </summary>
    protected override void onTileMouseDown(Tile tile, int button)
    {
        if (button == 0)
        {
            UnitTB unit = tile.unit;
            if (tile.openForPlacement)
            {
                if (null == unit)
                {
                    stageSystem.setPlacementUnit(tile);
                }
                else if (unit.isPlayerFaction())
                {
                    stageSystem.setPlacementUnit(tile);
                }
            }
        }
    }
}
