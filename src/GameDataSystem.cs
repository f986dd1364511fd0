/*
 * The player's game data: chapter progress, money, feat (the troop rank follows from it), the roles
 * (RoleData by role GUID) and which of them have left the party, the unlocked armies, the pet,
 * the big-map nodes and the time played. NewGame resets it; the new-game script then adds the
 * roles, the leader and the start zone. Save writes it whole as one object through GameFileStream,
 * Load reads it back.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GameDataSystem : ISerializeGameFileStream
{
    public int Chapter;
    public int ChapterPart;
    public string currentState;
    public int leaderID;
    public int nowNodeID;
    public int stageID;
    public int RoundID;
    public int PurgeCount;
    public PetData pet;
    public Dictionary<int, RoleData> roleList;
    /// <summary>
    /// Zones shown on the big map.
    /// </summary>
    public HashSet<int> enableNodeID;
    /// <summary>
    /// Routes (from zone, to zone) opened since the big map last showed them; both zones are
    /// enabled at once, and whoever shows the new routes clears the list.
    /// </summary>
    public List<KeyValuePair<int, int>> newNodePair;

    private HashSet<int> m_LeftParty;
    private HashSet<int> m_MyArmys;
    private int m_Money;
    private int m_Feat;
    private float m_PlayTimes;
    private float m_PlayStartTime;

    /// <summary>
    /// Seconds played: the total at the last new game, load or save, and the real time since.
    /// </summary>
    public float PlayTimes
    {
        get { return m_PlayTimes + Time.realtimeSinceStartup - m_PlayStartTime; }
    }

    public bool EnableArmyUI
    {
        get { return roleList.Count > 0; }
    }

    public void Initialize()
    {
        NewGame();
    }

    public void NewGame()
    {
        Chapter = 1;
        ChapterPart = 0;
        currentState = string.Empty;
        leaderID = 0;
        nowNodeID = 0;
        stageID = 0;
        RoundID = 0;
        PurgeCount = 0;
        m_PlayTimes = 0f;
        m_PlayStartTime = Time.realtimeSinceStartup;
        pet = new PetData();
        roleList = new Dictionary<int, RoleData>();
        enableNodeID = new HashSet<int>();
        newNodePair = new List<KeyValuePair<int, int>>();
        m_LeftParty = new HashSet<int>();
        m_MyArmys = new HashSet<int>();
        m_Money = 0;
        m_Feat = 0;
    }

    public int GetMoney()
    {
        return m_Money;
    }

    public void AddMoney(int money)
    {
        m_Money += money;
    }

    public int GetFeat()
    {
        return m_Feat;
    }

    /// <summary>
    /// True when the added feat raises the troop rank.
    /// </summary>
    public bool AddFeat(int feat)
    {
        int troop = GetTroop();
        m_Feat += feat;
        return GetTroop() > troop;
    }

    /// <summary>
    /// The highest troop whose needed feat has been reached; 1 at the least.
    /// </summary>
    public int GetTroop()
    {
        int troop = 1;
        GameDataDB.TroopDB.ResetByOrder();
        for (TroopDBF dbf = GameDataDB.TroopDB.GetDataByOrder(); dbf != null; dbf = GameDataDB.TroopDB.GetDataByOrder())
        {
            if (dbf.NeedFeat <= m_Feat && dbf.GUID > troop)
            {
                troop = dbf.GUID;
            }
        }
        return troop;
    }

    public HashSet<int> GetMyArmys()
    {
        return m_MyArmys;
    }

    public bool AddToMyArmys(int armyGUID)
    {
        return m_MyArmys.Add(armyGUID);
    }

    public bool AddToPetArmys(int armyGUID)
    {
        if (armyGUID == 0 || pet.unLockArmy.Contains(armyGUID))
        {
            return false;
        }
        pet.unLockArmy.Add(armyGUID);
        return true;
    }

    public bool HavePet()
    {
        return pet.roleGUID != 0;
    }

    public void AddNewNodePair(int fromZoneGUID, int toZoneGUID)
    {
        newNodePair.Add(new KeyValuePair<int, int>(fromZoneGUID, toZoneGUID));
        enableNodeID.Add(fromZoneGUID);
        enableNodeID.Add(toZoneGUID);
    }

    public RoleData CreateRoleData(int roleGUID, int armyGUID, int level, bool unlockArmy)
    {
        RoleData role = new RoleData(roleGUID, armyGUID, UnitType.eAlloy);
        role.Lv = level;
        if (unlockArmy)
        {
            AddToMyArmys(armyGUID);
        }
        return role;
    }

    /// <summary>
    /// Adds the role as its table row gives it; false when it is already there or has no row. The
    /// first role becomes the leader.
    /// </summary>
    public bool AddNewRole(int roleGUID)
    {
        RoleDBF dbf = GameDataDB.RoleDB.GetData(roleGUID);
        if (dbf == null || roleList.ContainsKey(roleGUID))
        {
            return false;
        }
        AddToRoleList(CreateRoleData(roleGUID, dbf.ArmyID, dbf.Level, true));
        if (leaderID == 0)
        {
            leaderID = roleGUID;
        }
        return true;
    }

    public void AddToRoleList(RoleData role)
    {
        roleList[role.roleGUID] = role;
    }

    public void RemoveFromRoleList(RoleData role)
    {
        roleList.Remove(role.roleGUID);
    }

    public bool IsInRoleList(int roleGUID)
    {
        return roleList.ContainsKey(roleGUID);
    }

    public RoleData GetRole(int roleGUID)
    {
        RoleData role;
        roleList.TryGetValue(roleGUID, out role);
        return role;
    }

    public RoleData GetLeaderRole()
    {
        return GetRole(leaderID);
    }

    public void JoinParty(int roleGUID)
    {
        m_LeftParty.Remove(roleGUID);
    }

    public void LeaveParty(int roleGUID)
    {
        m_LeftParty.Add(roleGUID);
    }

    public Dictionary<int, RoleData> GetRolesInParty()
    {
        Dictionary<int, RoleData> party = new Dictionary<int, RoleData>();
        foreach (RoleData role in roleList.Values)
        {
            if (!m_LeftParty.Contains(role.roleGUID))
            {
                party.Add(role.roleGUID, role);
            }
        }
        return party;
    }

    public RoleAbility CreateRoleAbility(int roleGUID, int armyGUID, int level)
    {
        RoleData role = new RoleData(roleGUID, armyGUID, UnitType.eAlloy);
        role.Lv = level;
        return new RoleAbility(role);
    }

    /// <summary>
    /// With the player's army and level when the role is in the role list, else with its table row's.
    /// </summary>
    public RoleAbility CreateRoleAbility(int roleGUID)
    {
        RoleData role = GetRole(roleGUID);
        if (role != null)
        {
            return CreateRoleAbility(roleGUID, role.armyGUID, role.Lv);
        }
        RoleDBF dbf = GameDataDB.RoleDB.GetData(roleGUID);
        return CreateRoleAbility(roleGUID, dbf.ArmyID, dbf.Level);
    }

    public void Save(GameFileStream gameFilestream, string version)
    {
        m_PlayTimes = PlayTimes;
        m_PlayStartTime = Time.realtimeSinceStartup;
        gameFilestream.WriteObjData(this);
    }

    public void Load(GameFileStream gameFilestream, string version)
    {
        object data;
        gameFilestream.ReadObjData(out data);
        foreach (FieldInfo field in typeof(GameDataSystem).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            field.SetValue(this, field.GetValue(data));
        }
        m_PlayStartTime = Time.realtimeSinceStartup;
    }
}
