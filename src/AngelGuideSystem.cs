/*
 * Keeps per-player picture-book progress, with one GuideData per picture record and one QuestState
 * per quest record, each keyed by its GUID. InitializeAfterDBFLoaded fills both tables fresh from
 * GameDataDB. Load replaces them with saved entries, reading them in the order Save wrote them.
 * RoleList and MonsterList are views that Sort rebuilds from GuideList by each record's
 * PictureType, and they hold the same objects, so Sort must run whenever GuideList is refilled.
 * Battle statistics reach an entry through GetGuideRoleDataByRoleGUID, which maps a role GUID to
 * its picture entry through the role and picture tables.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AngelGuideSystem {

    /// <summary>
    /// Keyed by AngelPictureGUID. Save writes this table, while RoleList and MonsterList are
    /// rebuilt from it.
    /// </summary>
    public Dictionary<int, GuideData> GuideList = new Dictionary<int, GuideData>();
    /// <summary>
    /// Keyed by QuestGUID; isFinish marks a quest as completed.
    /// </summary>
    public Dictionary<int, QuestState> AllFinishQuest = new Dictionary<int, QuestState>();
    /// <summary>
    /// Subset of GuideList with PictureType 0, filled only by Sort.
    /// </summary>
    public Dictionary<int, GuideData> RoleList = new Dictionary<int, GuideData>();
    /// <summary>
    /// Subset of GuideList with PictureType 1; entries of any other type appear in neither view.
    /// </summary>
    public Dictionary<int, GuideData> MonsterList = new Dictionary<int, GuideData>();

    public void Initialize()
    {
        Debug.Log("AngelGuideSystem Initialize");
    }

    /// <summary>
    /// Must run after the database tables are loaded, because both tables are built by walking
    /// them; a later Load overwrites what this builds.
    /// </summary>
    public void InitializeAfterDBFLoaded()
    {
        Debug.Log("AngelGuideSystem InitializeAfterDBFLoaded");
        SetAllNewGuide();
        SetAllFinishQuest();
    }

    /// <summary>
    /// Writes a count followed by that many objects for each table, guides first. Load reads them
    /// back in exactly this order, so the two methods must change together.
    /// </summary>
    public void Save(GameFileStream gameFilestream)
    {
        gameFilestream.WriteInt(GuideList.Count);
        foreach (GuideData obj in GuideList.Values)
        {
            gameFilestream.WriteObjData(obj);
        }

        gameFilestream.WriteInt(AllFinishQuest.Count);
        foreach (QuestState state in AllFinishQuest.Values)
        {
            gameFilestream.WriteObjData(state);
        }
    }

    public void Load(GameFileStream gameFilestream)
    {
        Debug.Log("AngelGuideSystem Load");

        GuideList.Clear();
        int listSize = gameFilestream.ReadInt();
        for (int i = 0; i < listSize; i++)
        {
            object obj;
            gameFilestream.ReadObjData(out obj);
            // Null entries are not added, but the loop still runs listSize times.
            if (obj != null)
            {
                GuideData data = obj as GuideData;
                // Dictionary.Add throws if two saved entries share a picture GUID.
                GuideList.Add(data.AngelPictureGUID, data);
            }
        }

        // Without this, RoleList and MonsterList would still hold the entries from before the
        // load.
        Sort();

        AllFinishQuest.Clear();

        listSize = gameFilestream.ReadInt();

        for (int i = 0; i < listSize; i++)
        {
            object obj;
            gameFilestream.ReadObjData(out obj);

            QuestState data = obj as QuestState;
            AllFinishQuest.Add(data.QuestGUID , data);
        }
    }

    #region 圖鑑相關
    
    /// <summary>
    /// 初始化角色圖鑑
    /// </summary>
    public void SetAllNewGuide()
    {
        GuideList.Clear();
        // GetDataByOrder below takes no index, so the loop relies on ResetByOrder having been
        // called first.
        GameDataDB.AngelPictureDB.ResetByOrder();

        for (int i = 0; i < GameDataDB.AngelPictureDB.GetDataSize(); i++)
        {
            GuideData d = new GuideData();
            
            AngelPictureDBF dbf = GameDataDB.AngelPictureDB.GetDataByOrder();

            // Only the GUID is copied from the record; all other fields keep GuideData's defaults.
            d.AngelPictureGUID = dbf.GUID;
            
            GuideList.Add(d.AngelPictureGUID, d);

        }
        Sort();
    }

    /// <summary>
    /// 初始化成就圖鑑
    /// </summary>
    public void SetAllFinishQuest()
    {
        AllFinishQuest.Clear();
        // Same ordered walk as SetAllNewGuide, this time over the quest table.
        GameDataDB.QuestDB.ResetByOrder();
        
        for (int i = 0; i < GameDataDB.QuestDB.GetDataSize(); i++)
        {
            QuestState q = new QuestState();
            QuestDBF dbf = GameDataDB.QuestDB.GetDataByOrder();
            q.QuestGUID = dbf.GUID;
            // Every quest starts unfinished; SetQuestFinish flips the flag.
            q.isFinish = false;
            AllFinishQuest.Add(q.QuestGUID, q);
        }
    }

    /// <summary>
    /// 設定新的角色圖鑑
    /// </summary>
    /// <param name="prizeSAngelPicture"></param>
    /// <param name="StageGUID"></param>
    /// <returns></returns>
    public bool AddNewPictureBit(int prizeSAngelPicture, int StageGUID)
    {
        // Returns true only when this stage is newly recorded for the picture. A picture id of 0,
        // an id not in GuideList, or a stage already in GuideBits all return false and change
        // nothing. For example, recording stage 7 twice gives true, then false.
        if (prizeSAngelPicture == 0)
        {
            return false;
        }

        if (!GuideList.ContainsKey(prizeSAngelPicture))
        {
            return false;
        }

        GuideData d = GuideList[prizeSAngelPicture];

        if (d.GuideBits.Contains(StageGUID))
        {
            return false;
        }
        else
        {
            d.GuideBits.Add(StageGUID);
            return true;
        }
    }

    /// <summary>
    /// 更新成就圖鑑
    /// </summary>
    /// <param name="QuestID"></param>
    public void SetQuestFinish(int QuestID)
    {

        // Unknown quest ids are ignored silently, unlike in IsFinishQuest, which logs them.
        if (AllFinishQuest.ContainsKey(QuestID))
        {
            AllFinishQuest[QuestID].isFinish = true;
        }

    }

    /// <summary>
    /// 判斷是否有目標完成成就
    /// </summary>
    /// <param name="QuestID"></param>
    /// <returns></returns>
    public bool IsFinishQuest(int QuestID)
    {
        // An unknown id logs an error and reads as not finished.
        if (AllFinishQuest.ContainsKey(QuestID))
        {
            return AllFinishQuest[QuestID].isFinish;
        }
        else
        {
            Debug.LogError("QuestID is error ,ID:" + QuestID);
            return false;
        }
    }

    /// <summary>
    /// 獲得角色資料
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>

    public GuideData GetGuideData(int index)
    {
        // index is a dictionary key (the picture GUID), not a position, and a missing key throws
        // KeyNotFoundException. The same holds for the role and monster lookups below.
        return GuideList[index];
    }

    public GuideData GetGuideRoleData(int index)
    {
        return RoleList[index];
    }

    public GuideData GetGuideMonsterData(int index)
    {
        return MonsterList[index];
    }

    public GuideData GetGuideRoleDataByRoleGUID(int RoleID)
    {
        // Linear scan of every guide entry that returns the first match, or null. Each pass looks
        // up the picture record and calls GetGuideID again, so a role missing from RoleDB logs one
        // error per entry and is compared as -1.
        foreach (GuideData data in GuideList.Values)
        {
            AngelPictureDBF dbf = GameDataDB.AngelPictureDB.GetData(data.AngelPictureGUID);

            if (dbf.RoleID == GetGuideID(RoleID))
            {
                return data;
            }
        }
        return null;
    }

    public void SetMaxLv(int RoleID, int Lv)
    {
        // Each statistic method below returns silently when the role has no entry, and every later
        // call repeats the same search. Here the stored level only grows: with MaxLV 10, Lv 8
        // leaves 10 and Lv 12 sets 12.
        if (GetGuideRoleDataByRoleGUID(RoleID) == null) return;

        if (GetGuideRoleDataByRoleGUID(RoleID).MaxLV < Lv)
        {
            GetGuideRoleDataByRoleGUID(RoleID).MaxLV = Lv;
        }
    }
    public void AddRoleAtkCount(int RoleID, int AtkCount)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null) return;
        // Negative amounts are counted by size, so -30 adds 30. Math.Abs throws OverflowException
        // for int.MinValue.
        AtkCount = Math.Abs(AtkCount);
        GetGuideRoleDataByRoleGUID(RoleID).AllAtkCount += AtkCount;
        
    }
    public void AddRoleHealCount(int RoleID, int HealCount)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null) return;
        // HealCount is added as given, without Math.Abs, so a negative value lowers the total.
        GetGuideRoleDataByRoleGUID(RoleID).AllHealCount += HealCount;
    }

    public void AddUseCount(int RoleID)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null) return;
        GetGuideRoleDataByRoleGUID(RoleID).UseCount++;
    }

    public void AddDieCount(int RoleID)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null) return;
        GetGuideRoleDataByRoleGUID(RoleID).DieCount++;
    }

    public void AddFinalKillCount(int RoleID)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null) return;
        GetGuideRoleDataByRoleGUID(RoleID).FinalKillCount++;
    }
    public void AddKillCount(int RoleID)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null) return;
        GetGuideRoleDataByRoleGUID(RoleID).KillCount++;
    }
    public void SetMaxAtkCount(int RoleID, int AtkCount)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null) return;
        // Compared by size, as in AddRoleAtkCount; only a larger value replaces MaxAtkCount.
        AtkCount = Math.Abs(AtkCount);
        if (GetGuideRoleDataByRoleGUID(RoleID).MaxAtkCount < AtkCount)
        {
            GetGuideRoleDataByRoleGUID(RoleID).MaxAtkCount = AtkCount;
        }
    }

    #endregion

    /// <summary>
    /// 整理List->RoleList ,MonsterList
    /// </summary>
    public void Sort()
    {
        // Both views are cleared and refilled from GuideList so that they match it.
        RoleList.Clear();
        MonsterList.Clear();

        foreach (GuideData data in GuideList.Values)
        {
            AngelPictureDBF dbf = GameDataDB.AngelPictureDB.GetData(data.AngelPictureGUID);
            
            // PictureType 0 goes to RoleList and 1 goes to MonsterList; any other value stays only
            // in GuideList.
            if (dbf.PictureType == 0)
            {
                RoleList.Add(data.AngelPictureGUID , data);
            }
            else if(dbf.PictureType == 1)
            {
                MonsterList.Add(data.AngelPictureGUID, data);    
            }
        }
    }

    public int GetGuideID (int roleID )
    {
        RoleDBF DBF = GameDataDB.RoleDB.GetData(roleID);

        // A role missing from RoleDB logs an error and yields -1.
        if (DBF == null)
        {
            Debug.LogError("Can't find roleDBF:" + roleID);
            return -1;
        }
        
        return DBF.AngelpictureID;
    }
}
