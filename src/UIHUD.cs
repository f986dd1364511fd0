/*
 * Drives the battle HUD. It splits faction 0's units into a member row and a pet row, then fills
 * each slot's head, army-type icon, selection mark and status mask. It also sets the turn labels
 * and shows or hides the command buttons. GetPlayerDataAll and GetPlayerDataPet rebuild playerList
 * and petList from the faction, and the icon and mask methods then redraw slots by list index, so
 * slot i shows list entry i. Initialize must run first, because it fetches the UIMemberList used
 * for army icons and builds the pet buttons. Scroll resets are requested by flags and carried out
 * in Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIHUD : NGUIChildGUI
{
    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UIHUD";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    public UIButton Option;
    public UIButton EndTurn;
    public UIButton RoundRecord;
    public UIButton StageClear;
    public UIButton StageInfo;
    public UILabel LabelTurnNumber;
    public UILabel LabelEndTurn;
    /// <summary>
    /// Member-row slot lists; SpriteIcons and SpriteMasks are read with indexes from Buttons.Count
    /// and playerList, so they need at least that many entries.
    /// </summary>
    public List<UISprite> SpriteIcons;
    public List<UISprite> SpriteMasks;
    public List<UIButton> Buttons;
    public List<UISprite> SpriteSelectMarks;
    public List<UISprite> SpriteArmyIcons;
    /// <summary>
    /// Loaded in Initialize; only its SetJobPicSmallByIconID is used here, to draw army-type icons
    /// into a given sprite.
    /// </summary>
    private UIMemberList member;

    public UISprite SpritePetListBG;
    /// <summary>
    /// Pet-row slot lists, filled by CreatePetBtns from clones of petBtnGO; entry i of each list
    /// belongs to the same clone.
    /// </summary>
    public List<UISprite> PetIcons;
    public List<UISprite> PetMasks;
    public GameObject petBtnGO;
    public List<UIButton> PetBtns;
    public List<UISprite> PetSelectMarks;
    public List<UISprite> PetArmyIcons;
    private int m_addPetFlag;

    public UIScrollView svMemberList;
    public UIGrid gridMember;
    /// <summary>
    /// Set by CallbackResetMList and cleared by Update once svMemberList has been reset.
    /// </summary>
    private bool isResetMemberList;
    public UIWidget MemberListContainer;

    public UIScrollView svPetList;
    public UIWidget Directions;
    /// <summary>
    /// Set by SetPetIcons and cleared by Update once svPetList has been reset.
    /// </summary>
    private bool isResetPetListNow;
    public UIWidget PetListContainer;

    /// <summary>
    /// Faction 0 units that are neither pets nor purge units, sorted by roleGUID; petList holds the
    /// pets and purge units in faction order.
    /// </summary>
    private List<UnitTB> playerList = new List<UnitTB>();
    private List<UnitTB> petList = new List<UnitTB>();

    /// <summary>
    /// Atlas and sprite names for the completed-action mask and the destroyed-unit mask; as public
    /// fields, inspector values replace these defaults.
    /// </summary>
    public string maskAtlasName = "Atlas_UIVS01";
    public string completeMaskSpriteName = "Scrollbar_HP";
    public string deadMaskSpriteName = "SystemBtn_H";

    #region SmartObject
    private UIHUD()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }
    #endregion

    private int AddPetFlag
    {
        get { return m_addPetFlag; }
        set { m_addPetFlag = value; }
    }

    private bool m_infoFlag = true;
    public bool showInfoFlag
    {
        get { return m_infoFlag; }
        set { m_infoFlag = value; }
    }

    public override void Initialize()
    {
        base.Initialize();

        isResetPetListNow = false;
        isResetMemberList = false;

        LabelEndTurn.text = GameDataDB.GetString(2007);

        // Each button carries its slot index in userData, and pressing or releasing it toggles the
        // camera lock through SwitchCameraOperations.
        for (int i = 0; i < Buttons.Count; i++)
        {
            Buttons[i].userData = i;
            UIEventListener.Get(Buttons[i].gameObject).onPress += SwitchCameraOperations;
        }

        // Only requests a member-list scroll reset; it runs on the next Update.
        CallbackResetMList();

        // The member list must exist before SetSpriteIcons or SetPetIcons run, since both use it
        // for army icons.
        GameObject go = ResourceManager.Instance.GetGUI("UIMemberList", true);
        member = go.GetComponent<UIMemberList>();
        // Pet buttons are built here only, one per member button; pet methods called before this
        // find empty pet lists.
        CreatePetBtns();
    }

    public void showCommands()
    {
        // Shows the four turn commands and hides StageClear before showing the HUD.
        Option.gameObject.SetActive(true);
        EndTurn.gameObject.SetActive(true);
        StageInfo.gameObject.SetActive(true);
        RoundRecord.gameObject.SetActive(true);
        StageClear.gameObject.SetActive(false);
        Show();
    }

    public void SetRoundNumber(int round)
    {
        LabelTurnNumber.text = round.ToString();
    }

    public void ClearSpriteIcons()
    {
        // Loops over Buttons.Count while indexing SpriteIcons, so that list must be at least as
        // long as Buttons.
        for (int i = 0; i < Buttons.Count; i++)
        {
            Utility.ChangeAtlasSprite(SpriteIcons[i], string.Empty, string.Empty);
        }
        for (int i = 0; i < SpriteArmyIcons.Count; i++)
        {
            Utility.ChangeAtlasSprite(SpriteArmyIcons[i], string.Empty, string.Empty);
        }
    }

    public void ClearSpriteMasks()
    {
        for (int i = 0; i < Buttons.Count; i++)
        {
            Utility.ChangeAtlasSprite(SpriteMasks[i], string.Empty, string.Empty);
        }

        //pet
        ClearPetMasks();
    }

    public void GetPlayerDataAll()
    {
        petList.Clear();
        playerList.Clear();

        // A null faction logs an error and returns with both lists already emptied, so the HUD is
        // left with no units.
        Faction currentFac = EOA4Application.instance.m_StageSystem.getFaction(0);
        if (currentFac == null)
        {
            Debug.LogError("getFaction null");
            return;
        }
        for (int i = 0; i < currentFac.allUnitList.Count; i++)
        {
            // Pets and purge units go to the pet row; every other unit becomes a member.
            if( currentFac.allUnitList[i].IsPet() == true || currentFac.allUnitList[i].IsPurge() == true )
            {
                petList.Add(currentFac.allUnitList[i]);
            }
            else
            {
                playerList.Add(currentFac.allUnitList[i]);
            }
        }

        // Ascending roleGUID keeps member slots independent of faction order; for GUIDs 7 and 3
        // the result is 7 - 3 = 4 > 0, so the GUID 3 unit comes first.
        playerList.Sort(delegate(UnitTB unitA, UnitTB unitB)
        {
            int iGUID_A = unitA.ability.Role.roleGUID;
            int iGUID_B = unitB.ability.Role.roleGUID;
            return iGUID_A - iGUID_B;
        });

        // The pet background is shown only when at least one pet exists.
        if (petList.Count > 0)
        {
            SpritePetListBG.gameObject.SetActive(true);
        }
        else
        {
            SpritePetListBG.gameObject.SetActive(false);
        }

        // Member icons and masks are redrawn first, then the pet row's icons and masks.
        SetSpriteIconsAll();
        SetSpriteMasksAll();

        ClearPetIcons();
        SetPetIcons();
        SetPetMasks();
    }

    public void SetSpriteIconsAll()
    {
        // Clears and redraws icons for both rows without touching any mask.
        ClearSpriteIcons();
        SetSpriteIcons();

        ClearPetIcons();
        SetPetIcons();
    }

    public void SetSpriteIcons()
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            // A unit without a role image gets neither head nor army icon; one without an army
            // type keeps its head but gets no army icon.
            RoleImageDBF rDBF = playerList[i].ability.Role.getRoleImage(); 
            if (rDBF == null)
            {
                Debug.LogError(string.Format("{0} roleImage == null i = {1}", playerList[i].name, i));
                continue;
            }
            Utility.ChangeAtlasSprite(SpriteIcons[i], rDBF.AtlasHead, rDBF.SpriteHead2);
            ArmyTypeDBF typeDBF = playerList[i].ability.Role.getArmyType();
            if (typeDBF == null)
            {
                Debug.LogError(string.Format("{0} typeDBF == null i = {1}", playerList[i].name, i));
                continue;
            }
            int iconId = typeDBF.SmallIcon;
            member.SetJobPicSmallByIconID(iconId, SpriteArmyIcons[i]);
        }

        // The member container is activated even when playerList is empty.
        MemberListContainer.gameObject.SetActive(true);
    }

    public void CallbackResetMList()
    {
        isResetMemberList = true;
    }

    public void SetSpriteMasksAll()
    {
        ClearSpriteMasks();

        // ClearSpriteMasks also clears the pet masks, so this loop redraws completed-action masks
        // on pets, limited to the pet slots that exist.
        for (int i = 0; i < petList.Count && i < PetMasks.Count; i++)
        {
            bool IsComplete = petList[i].IsActionCompleted();
            if (IsComplete == true)
            {
                Utility.ChangeAtlasSprite(PetMasks[i], maskAtlasName, completeMaskSpriteName);
            }
            else
            {
                Utility.ChangeAtlasSprite(PetMasks[i], string.Empty, string.Empty);
            }
        }

        // A completed action outranks destruction, so a unit that acted and was destroyed shows
        // the completed mask; other destroyed units get the dead mask and the rest get none.
        for (int i = 0; i < playerList.Count; i++)
        {
            bool IsComplete = playerList[i].IsActionCompleted();
            if (IsComplete == true)
            {
                Utility.ChangeAtlasSprite(SpriteMasks[i], maskAtlasName, completeMaskSpriteName);
            }
            else 
            {
                if (playerList[i].IsDestroyed() == true)
                {
                    Utility.ChangeAtlasSprite(SpriteMasks[i], maskAtlasName, deadMaskSpriteName);
                }
                else
                {
                    Utility.ChangeAtlasSprite(SpriteMasks[i], string.Empty, string.Empty);
                }
            }
        }
    }

    public void SetSpriteMasksComplete(UnitTB unit)
    {
        if (unit.IsPet() == true || unit.IsPurge() == true)
        {
            int index = -1;
            for (int i = 0; i < petList.Count; i++)
            {
                // index keeps the last matching pet that has completed its action and is alive,
                // and stays -1 otherwise.
                if (petList[i].Equals(unit) == true && unit.IsActionCompleted() == true && unit.IsDestroyed() == false)
                {
                    index = i;
                }
            }
            // A destroyed pet causes a full pet-row rebuild from the faction instead of a single
            // mask change.
            if (unit.IsDestroyed() == true)
            {
                GetPlayerDataPet();
            }
            else
            {
                // The range check skips both the -1 case and pets beyond the available pet slots.
                if (index < PetMasks.Count && 0 <= index)
                {
                    Utility.ChangeAtlasSprite(PetMasks[index], maskAtlasName, completeMaskSpriteName);
                }
            }
        }
        else
        {
            // A member that has neither completed its action nor been destroyed keeps its current
            // mask.
            for (int i = 0; i < playerList.Count; i++)
            {
                if (playerList[i].Equals(unit) == true && unit.IsActionCompleted() == true && unit.IsDestroyed() == false)
                {
                    Utility.ChangeAtlasSprite(SpriteMasks[i], maskAtlasName, completeMaskSpriteName);
                }
                else if (playerList[i].Equals(unit) == true && unit.IsDestroyed() == true)
                {
                    Utility.ChangeAtlasSprite(SpriteMasks[i], maskAtlasName, deadMaskSpriteName);
                }
            }
        }
    }

    /// <summary>
    /// Returns the list itself, so callers see later rebuilds.
    /// </summary>
    public List<UnitTB> GetPlayerList()
    {
        return playerList;
    }

    /// <summary>
    /// Returns null when index is at or past the end of playerList.
    /// </summary>
    public UnitTB GetPlayerInList(int index)
    {
        if (index >= playerList.Count)
        {
            return null;
        }
        return playerList[index];
    }

    public List<UnitTB> GetPetList()
    {
        return petList;
    }

    public UnitTB GetPetInList(int index)
    {
        return petList[index];
    }

    public void ClearSelectMark()
    {
        // Hides every selection mark in both rows.
        for (int i = 0; i < SpriteSelectMarks.Count; i++)
        {
            SpriteSelectMarks[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < PetSelectMarks.Count; i++)
        {
            PetSelectMarks[i].gameObject.SetActive(false);
        }
    }

    public void SetSelectMark(int val)
    {
        SpriteSelectMarks[val].gameObject.SetActive(true);
    }

    public void SetPetSelectMark(int val)
    {
        PetSelectMarks[val].gameObject.SetActive(true);
    }

    public void SetSelectMark(UnitTB unit)
    {
        // Marks only the slot whose entry is the same object as unit; a pet beyond the available
        // pet slots gets no mark.
        ClearSelectMark();
        if (unit.IsPet() == true || unit.IsPurge() == true )
        {
            for (int i = 0; i < petList.Count; i++)
            {
                if (petList[i] == unit && i < PetSelectMarks.Count)
                {
                    SetPetSelectMark(i);
                }
            }
        }
        else if (unit.IsPet() == false && unit.IsPurge() == false)
        {
            for (int i = 0; i < playerList.Count; i++)
            {
                if (playerList[i] == unit)
                {
                    SetSelectMark(i);
                }
            }
        }
        else
        {
            Debug.LogError(string.Format("SetSelectMark Error!! {0}", unit.name));
        }
    }

    private void CreatePetBtns()
    {
        for (int i = 0; i < Buttons.Count; i++)
        {
            // Pet buttons are stacked 70 units apart upward under the pet scroll view; for
            // example, slot 3 sits at y = 210.
            GameObject go = NGUITools.AddChild(svPetList.gameObject, petBtnGO);

            go.name = string.Format("test{0}", i);
            go.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            go.transform.localPosition = new Vector3(0, i * 70, 0);

            UIEventListener.Get(go).onPress += SwitchCameraOperations;

            UIButton btn = go.GetComponent<UIButton>();
            btn.userData = i;
            PetBtns.Add(btn);

            // Slot widgets are found by child name, so petBtnGO must contain SpriteIcon1,
            // SpriteArmyIcon1, SpriteSelectMark1 and SpriteMask1.
            UISprite tempIcon = go.transform.FindChild("SpriteIcon1").GetComponent<UISprite>();
            PetIcons.Add(tempIcon);

            UISprite tempArmyIcon = go.transform.FindChild("SpriteArmyIcon1").GetComponent<UISprite>();
            PetArmyIcons.Add(tempArmyIcon);

            UISprite tempSelMask = go.transform.FindChild("SpriteSelectMark1").GetComponent<UISprite>();
            PetSelectMarks.Add(tempSelMask);

            UISprite tempMask = go.transform.FindChild("SpriteMask1").GetComponent<UISprite>();
            PetMasks.Add(tempMask);

            // Clones start hidden; SetPetIcons activates one per pet.
            go.SetActive(false);
        }
    }

    public void GetPlayerDataPet()
    {
        // Rebuilds only the pet row; playerList and the member slots stay as they are.
        petList.Clear();
        
        Faction currentFac = EOA4Application.instance.m_StageSystem.getFaction(0);
        if (currentFac == null)
        {
            Debug.LogError("GetPlayerDataPet getFaction null");
            return;
        }
        for (int i = 0; i < currentFac.allUnitList.Count; i++)
        {
            if (currentFac.allUnitList[i].IsPet() == true || currentFac.allUnitList[i].IsPurge() == true)
            {
                petList.Add(currentFac.allUnitList[i]);
            }
            else
            {
                // Non-pet units are only logged here with their role type.
                Debug.Log(string.Format("{0} {1}", currentFac.allUnitList[i].name, currentFac.allUnitList[i].ability.Role.Type));
                continue;
            }
        }

        if (petList.Count > 0)
        {
            SpritePetListBG.gameObject.SetActive(true);
        }
        else
        {
            SpritePetListBG.gameObject.SetActive(false);
        }

        ClearPetIcons();
        SetPetIcons();
        SetPetMasks();
    }

    /// <summary>
    /// 顯示寵物icon function
    /// </summary>
    public void SetPetIcons()
    {
        // Walks the pet slots rather than petList, so pets past PetBtns.Count are not shown and
        // spare slots are hidden.
        for (int i = 0; i < PetBtns.Count; i++)
        {
            if (petList.Count > i)
            {
                // The slot is activated before the image lookups, so a pet without a role image
                // still shows an empty button.
                PetBtns[i].gameObject.SetActive(true);
                RoleImageDBF rDBF = petList[i].ability.Role.getRoleImage();
                if (rDBF == null)
                {
                    Debug.LogError(string.Format("{0} roleImage == null i = {1}", petList[i].name, i));
                    continue;
                }
                Utility.ChangeAtlasSprite(PetIcons[i], rDBF.AtlasHead, rDBF.SpriteHead2);
                ArmyTypeDBF typeDBF = petList[i].ability.Role.getArmyType();
                if (typeDBF == null)
                {
                    Debug.LogError(string.Format("{0} typeDBF == null i = {1}", petList[i].name, i));
                    continue;
                }
                int iconId = typeDBF.SmallIcon;
                member.SetJobPicSmallByIconID(iconId, PetArmyIcons[i]);
            }
            else
            {
                PetBtns[i].gameObject.SetActive(false);
            }
        }

        // Asks Update to reset the pet scroll view with a bottom pivot.
        isResetPetListNow = true;
        PetListContainer.gameObject.SetActive(true);

        // The direction hint appears only for more than four pets; five pets show it and four hide
        // it.
        if (petList.Count <= 4)
        {
            Directions.gameObject.SetActive(false);
        }
        else
        {
            Directions.gameObject.SetActive(true);
        }
    }

    public void ClearPetMasks()
    {
        // Walks PetBtns.Count while indexing PetMasks; CreatePetBtns fills both lists with the
        // same count.
        for (int i = 0; i < PetBtns.Count; i++)
        {
            Utility.ChangeAtlasSprite(PetMasks[i], string.Empty, string.Empty);
        }
    }

    public void SetPetMasks()
    {
        ClearPetMasks();
        for (int i = 0; i < petList.Count && i < PetMasks.Count; i++)
        {
            // Pets with completed actions get the completed mask; null entries and all other pets
            // stay blank, and pets get no dead mask here.
            if ((petList[i] != null) && (petList[i].IsActionCompleted() == true))
            {
                Utility.ChangeAtlasSprite(PetMasks[i], maskAtlasName, completeMaskSpriteName);
            }
            else
            {
                Utility.ChangeAtlasSprite(PetMasks[i], string.Empty, string.Empty);
            }
        }
    }

    public void ClearPetIcons()
    {
        for (int i = 0; i < PetArmyIcons.Count; i++)
        {
            Utility.ChangeAtlasSprite(PetArmyIcons[i], string.Empty, string.Empty);
        }
        for (int i = 0; i < PetIcons.Count; i++)
        {
            Utility.ChangeAtlasSprite(PetIcons[i], string.Empty, string.Empty);
        }
    }

    void Update()
    {
        // Each flag triggers one reset on the first Update after it is set, then is cleared.
        if (isResetPetListNow)
        {
            isResetPetListNow = false;
            svPetList.contentPivot = UIWidget.Pivot.Bottom;
            svPetList.ResetPosition();
        }
        if (isResetMemberList)
        {
            isResetMemberList = false;
            svMemberList.ResetPosition();
        }
    }

    private void SwitchCameraOperations(GameObject gb, bool bl)
    {
        // fixCameraPositon is false only while a HUD slot is held down and is set back to true on
        // release.
        if (bl == true)
        {
            CameraControl.instance.fixCameraPositon = false;
        }
        else
        {
            CameraControl.instance.fixCameraPositon = true;
        }
    }
    #endregion


    #region Old

    #endregion
}
