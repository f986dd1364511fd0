/*
 * The pet screen, pushed from the army screen: shows the pet of the party with the armies it can
 * take; picking an unlocked army and pressing the change button gives the pet that army.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

/// <summary>
/// begin adds the pet view and the skill tip, hands the view every party role as a possible owner,
/// and starts with the pet's current army selected and the change button off. A selection from the
/// view only updates selectedArmy and the button; the game data changes only when the button is
/// clicked. Listeners are attached in begin and resume and detached in end and suspend.
/// </summary>
public class PetInfoState : EOA4ScenesState
{
    private UIArmyInfoPet uiPet;
    private UISkillTip uiSkillTip;
    private int selectedArmy;

    public PetInfoState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
        uiPet = gameApplication.guiManager.AddGUI<UIArmyInfoPet>(UIArmyInfoPet.GetUIName());
        uiSkillTip = gameApplication.guiManager.AddGUI<UISkillTip>(UISkillTip.GetUIName());
        gameApplication.guiManager.Initialize();

        PetData pet = gameApplication.m_GameDataSystem.pet;
        // The party's roles are copied into a list because SetData takes an array; their order
        // follows the dictionary's enumeration.
        List<RoleData> owners = new List<RoleData>();
        foreach (RoleData role in gameApplication.m_GameDataSystem.GetRolesInParty().Values)
            owners.Add(role);

        selectedArmy = pet.armyGUID;
        uiPet.SetData(owners.ToArray(), pet, null);
        uiPet.ButtonChangeArmy.isEnabled = false;

        connect();
        uiPet.Show();
    }

    public override void end()
    {
        disconnect();
        uiPet.Hide();
        uiSkillTip.Hide();
        gameApplication.guiManager.DeleteGUI(UIArmyInfoPet.GetUIName());
        uiPet = null;
    }

    public override void suspend()
    {
        disconnect();
    }

    public override void resume()
    {
        connect();
    }

    private void connect()
    {
        uiPet.OnSelected += OnSelected;
        uiPet.OnShowSkillTip += OnShowSkillTip;
        uiPet.OnHideSkillTip += OnHideSkillTip;
        uiPet.onCloseButtonClick += OnRightClose;
        UIEventListener.Get(uiPet.ButtonChangeArmy.gameObject).onClick += OnClickChangeArmy;
        UIEventListener.Get(uiPet.ButtonBack.gameObject).onClick += OnClickBack;
        // The back button and the close button leave the screen the same way, by popping this
        // state.
        UIEventListener.Get(uiPet.ButtonClose.gameObject).onClick += OnClickBack;
    }

    private void disconnect()
    {
        uiPet.OnSelected -= OnSelected;
        uiPet.OnShowSkillTip -= OnShowSkillTip;
        uiPet.OnHideSkillTip -= OnHideSkillTip;
        uiPet.onCloseButtonClick -= OnRightClose;
        UIEventListener.Get(uiPet.ButtonChangeArmy.gameObject).onClick -= OnClickChangeArmy;
        UIEventListener.Get(uiPet.ButtonBack.gameObject).onClick -= OnClickBack;
        UIEventListener.Get(uiPet.ButtonClose.gameObject).onClick -= OnClickBack;
    }

    private void OnSelected(int armyGUID, bool canChangeArmy)
    {
        selectedArmy = armyGUID;
        // The button is enabled only if the view allows the army and the pet does not already have
        // it. With the pet on army 3, picking an allowed army 5 enables the button, and picking 3
        // disables it.
        uiPet.ButtonChangeArmy.isEnabled = canChangeArmy && armyGUID != gameApplication.m_GameDataSystem.pet.armyGUID;
        uiPet.Refresh();
    }

    private void OnClickChangeArmy(GameObject go)
    {
        // This writes straight into the shared PetData of GameDataSystem. The button is then
        // turned off because selectedArmy now equals the pet's army.
        gameApplication.m_GameDataSystem.pet.armyGUID = selectedArmy;
        uiPet.ButtonChangeArmy.isEnabled = false;
        uiPet.Refresh();
    }

    private void OnShowSkillTip(SkillDBF dbf)
    {
        uiSkillTip.SetSkillTip(dbf.GUID);
        uiSkillTip.Show();
    }

    private void OnHideSkillTip()
    {
        uiSkillTip.Hide();
    }

    private void OnClickBack(GameObject go)
    {
        PopState();
    }

    private void OnRightClose()
    {
        if (isPlaying)
            PopState();
    }
}
