/*
 * A turn-based battle unit. It holds the unit's ability, the tile it stands on and its per-action
 * flags, and registers with the shared StageSystem when initialized. Moves search tiles
 * breadth-first within the unit's AP and walk the path in a coroutine, while the position before
 * an action can be kept and restored. HP changes show overlay text and, at zero HP, run the death
 * event and remove the unit from its tile. An attack plays its clip and, after a short delay,
 * messages each target as hit or missed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UnitTB : MonoBehaviour
{
    /// <summary>
    /// Shared by every unit and used without a null check in Initialize and the display calls, so
    /// it must be set before those run.
    /// </summary>
    public static StageSystem stageSystem;
    public delegate void UnitEvent(UnitTB unit);
    public static UnitEvent onUnitCreatedE;
    public static UnitEvent onUnitDestroyedE;
    public static UnitEvent onActionCompletedE;
    public UnitEvent onMoveDone;

    public RoleAbility ability;
    public Tile occupiedTile;
    public bool moved;
    public bool attacked;
    public int attackRemain = 1;
    public bool canStopControl = true;
    public bool EnabledDeadCount = true;
    public bool StolenMoney;
    public bool switchPlacemnet;
    public int sight = 5;
    public float moveStepTime = 0.15f;

    /// <summary>
    /// Makes Initialize run once, so the unit subscribes to rounds and registers with the stage
    /// only once. OnDestroy unsubscribes only when this is set.
    /// </summary>
    private bool initialized;
    private bool actionCompleted;
    private bool dead;
    /// <summary>
    /// Where the unit stood before this action. canMoveable measures reach from it, so a second
    /// move in the same action still counts steps from the starting tile.
    /// </summary>
    private UnitPosition lastPosition;
    /// <summary>
    /// Non-null only while MoveRoutine is walking.
    /// </summary>
    private Coroutine moving;

    public int factionID { get { return ability.Role.getRole().FactionID; } }

    public Tile[] occupiedTiles { get { return null == occupiedTile ? new Tile[0] : new Tile[] { occupiedTile }; } }

    /// <summary>
    /// UnitAnimation is added before anything plays a clip. A SkillSystem must already be on the
    /// object, since its Start is called without a check. onUnitCreatedE fires after the unit joins
    /// the stage list.
    /// </summary>
    public void Initialize()
    {
        if (initialized)
            return;
        initialized = true;

        if (null == GetComponent<UnitAnimation>())
            gameObject.AddComponent<UnitAnimation>();
        getSkillSystem().Start();
        stageSystem.onNewRound += OnNewRound;
        stageSystem.addUnit(this);
        if (onUnitCreatedE != null)
            onUnitCreatedE(this);
    }

    void OnDestroy()
    {
        if (initialized && null != stageSystem)
            stageSystem.onNewRound -= OnNewRound;
    }

    /// <summary>
    /// Dead units get no MP back and no skill round update.
    /// </summary>
    void OnNewRound(int round)
    {
        if (IsDestroyed())
            return;
        ability.AddMP(ability.RestoreMP);
        getSkillSystem().OnNewRound(round);
    }

    #region 資料
    public int GetRoleID()
    {
        return ability.Role.roleGUID;
    }

    public int HP()
    {
        return ability.HP;
    }

    public int MaxHP()
    {
        return ability.MaxHP;
    }

    public int ATK()
    {
        return ability.ATK;
    }

    public float Heal()
    {
        return ability.Heal;
    }

    public float Hit()
    {
        return ability.Hit;
    }

    public float AVE()
    {
        return ability.AVE;
    }

    public float Critical()
    {
        return ability.Critical;
    }

    public bool IsPet()
    {
        return ability.Role.Type == UnitType.Pet;
    }

    public bool IsPurge()
    {
        return ability.Role.Type == UnitType.Purge;
    }

    public bool CanBePurge()
    {
        return !IsPurge() && ability.CanbePurge();
    }

    public bool isShowTitleBar()
    {
        return ability.Role.getRole().isShowTitleBar();
    }

    public int GetUnitMovementRange()
    {
        return ability.AP;
    }

    public bool canSwitch()
    {
        return switchPlacemnet;
    }

    public bool isPlayerFaction()
    {
        return factionID == (int)Faction.FACTION.PLAYER;
    }

    public bool isEnemy(UnitTB unit)
    {
        // Compares camp IDs, so units of one camp are friends even across factions, and a unit is
        // always its own friend.
        return ability.Role.getRole().CampID != unit.ability.Role.getRole().CampID;
    }

    public bool isFriend(UnitTB unit)
    {
        return !isEnemy(unit);
    }

    public SkillSystem getSkillSystem()
    {
        return GetComponent<SkillSystem>();
    }

    public BuffSystem getBuffSystem()
    {
        return GetComponent<BuffSystem>();
    }

    public AIInfo GetAIInfo()
    {
        return GetComponent<AIInfo>();
    }

    public SpawnInfo GetSpawnInfo()
    {
        return GetComponent<SpawnInfo>();
    }

    public LootDrop GetLootDrop()
    {
        return GetComponent<LootDrop>();
    }

    public Transform getPoint000()
    {
        return getPoint(RefPointType.none);
    }

    public Transform getPoint001()
    {
        return getPoint(RefPointType.point001);
    }

    /// <summary>
    /// RefPointType.none looks for "point000", and other values look for their enum name. The
    /// search includes this object itself, and the unit's own transform is returned when no match
    /// is found.
    /// </summary>
    Transform getPoint(RefPointType type)
    {
        string pointName = type == RefPointType.none ? "point000" : type.ToString();
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.name == pointName)
                return t;
        }
        return transform;
    }
    #endregion

    #region 行動
    public bool IsActionCompleted()
    {
        // A dead unit counts as done, so turn logic never waits on it.
        return actionCompleted || IsDestroyed();
    }

    public void ActionCompleted()
    {
        actionCompleted = true;
        lastPosition = null;
        PlayAnimation(AnimationType.AniIdle);
        if (onActionCompletedE != null)
            onActionCompletedE(this);
    }

    /// <summary>
    /// Resets the action flags for a new action. The AP restore is skipped for destroyed units.
    /// </summary>
    public void ClearAllFlag()
    {
        moved = false;
        attacked = false;
        actionCompleted = false;
        canStopControl = true;
        lastPosition = null;
        if (!IsDestroyed())
            ability.Final.AddDeltaAP(ability.MaxAP);
    }

    public void changeToPreFightState()
    {
        lastPosition = null;
        PlayAnimation(AnimationType.AniIdle);
    }

    public UnitPosition getLastPosition()
    {
        return lastPosition;
    }

    public void keepLastPosition()
    {
        keepLastPosition(occupiedTile, transform.rotation);
    }

    public void keepLastPosition(Tile tile, Quaternion rotation)
    {
        lastPosition = new UnitPosition(tile, rotation);
    }

    /// <summary>
    /// True when a position is kept and either the unit stands on another tile or a walk is still
    /// running. A walk claims its target tile at the start, so mid-walk the tiles already differ.
    /// </summary>
    public bool canRestoreLastPosition()
    {
        return null != lastPosition && (lastPosition.tile != occupiedTile || null != moving);
    }

    /// <summary>
    /// Stops any walk, snaps back to the kept tile and facing, and clears moved so the unit can
    /// move again.
    /// </summary>
    public void restoreLastPosition()
    {
        if (null == lastPosition)
            return;
        StopMoving();
        SetOccupiedTile(lastPosition.tile);
        transform.rotation = lastPosition.rotation;
        moved = false;
        PlayAnimation(AnimationType.AniIdle);
    }
    #endregion

    #region 移動
    public void SetOccupiedTile(Tile tile)
    {
        Occupy(tile);
        if (null != tile)
            transform.position = tile.transform.position;
    }

    /// <summary>
    /// Frees the old tile only if it still points to this unit, so another unit that took the tile
    /// is not cleared.
    /// </summary>
    void Occupy(Tile tile)
    {
        if (null != occupiedTile && occupiedTile.unit == this)
            occupiedTile.unit = null;
        occupiedTile = tile;
        if (null != tile)
            tile.unit = this;
    }

    // 從起點(上次位置)以AP為步數找出可走的格子及路徑
    Dictionary<Tile, Tile> Reachable(Tile origin, int range)
    {
        Dictionary<Tile, Tile> from = new Dictionary<Tile, Tile>();
        if (null == origin)
            return from;
        Dictionary<Tile, int> cost = new Dictionary<Tile, int>();
        Queue<Tile> open = new Queue<Tile>();
        from[origin] = null;
        cost[origin] = 0;
        open.Enqueue(origin);
        while (open.Count > 0)
        {
            Tile t = open.Dequeue();
            if (cost[t] >= range)
                continue;
            foreach (Tile n in t.neighbours)
            {
                if (null == n || from.ContainsKey(n) || !n.walkable)
                    continue;
                if (null != n.unit && n.unit != this && (n.unit.IsDestroyed() || isEnemy(n.unit)))
                    continue;
                from[n] = t;
                cost[n] = cost[t] + 1;
                open.Enqueue(n);
            }
        }
        return from;
    }

    /// <summary>
    /// The target must be empty or already this unit's. A friendly-occupied tile can be passed
    /// through in Reachable but is refused here as a destination.
    /// </summary>
    public bool canMoveable(Tile tile)
    {
        if (null == tile || !tile.walkable || IsDestroyed())
            return false;
        if (null != tile.unit && tile.unit != this)
            return false;
        Tile origin = null != lastPosition ? lastPosition.tile : occupiedTile;
        return Reachable(origin, GetUnitMovementRange()).ContainsKey(tile);
    }

    /// <summary>
    /// The path is searched again from the current tile with no step limit, so it is the shortest
    /// route from where the unit now stands. Walking predecessors back from the target gives a path
    /// without the start tile and with the target: from A through B to C gives [B, C].
    /// </summary>
    public bool Move(Tile tile)
    {
        if (!canMoveable(tile) || tile == occupiedTile)
            return false;

        Dictionary<Tile, Tile> from = Reachable(occupiedTile, int.MaxValue);
        if (!from.ContainsKey(tile))
            return false;
        List<Tile> path = new List<Tile>();
        for (Tile t = tile; t != null && t != occupiedTile; t = from[t])
            path.Insert(0, t);

        StopMoving();
        // The target is claimed before the walk starts, so other units see it taken and
        // canRestoreLastPosition sees a running move.
        Occupy(tile);
        moving = StartCoroutine(MoveRoutine(path));
        return true;
    }

    /// <summary>
    /// Each step turns to face the next tile horizontally, moves toward it over moveStepTime
    /// seconds, then snaps onto it. With 0.15 seconds and three tiles, the walk takes about 0.45
    /// seconds plus frame rounding.
    /// </summary>
    IEnumerator MoveRoutine(List<Tile> path)
    {
        PlayAnimation(AnimationType.AniMove);
        foreach (Tile t in path)
        {
            Vector3 start = transform.position;
            Vector3 end = t.transform.position;
            Vector3 dir = end - start;
            dir.y = 0;
            // Skips LookRotation with a zero vector, which happens when the next tile lies
            // straight above or below.
            if (dir != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(dir);
            for (float time = 0; time < moveStepTime; time += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(start, end, time / moveStepTime);
                yield return null;
            }
            transform.position = end;
        }
        // moved is set only when the walk finishes, so a walk cut short by StopMoving leaves it
        // unchanged.
        moving = null;
        moved = true;
        PlayAnimation(AnimationType.AniIdle);
        if (onMoveDone != null)
            onMoveDone(this);
    }

    void StopMoving()
    {
        if (null == moving)
            return;
        StopCoroutine(moving);
        moving = null;
    }
    #endregion

    #region 血量
    /// <summary>
    /// True after DestroySelf, with no ability, or at HP zero or below.
    /// </summary>
    public bool IsDestroyed()
    {
        return dead || null == ability || ability.HP <= 0;
    }

    /// <summary>
    /// Adds the difference: at HP 30, SetHP(50) adds 20. It never runs the death handling in AddHP.
    /// </summary>
    public void SetHP(int value)
    {
        ability.AddHP(value - ability.HP);
    }

    /// <summary>
    /// Negative values are damage. The text is "+20" for 20 and "-15" for -15, and zero shows "0"
    /// in the heal colour. Calls are ignored once dead. At zero HP, the dead event runs if enabled,
    /// then the unit dies and stays in the stage list.
    /// </summary>
    public void AddHP(int value, bool display, bool critical)
    {
        if (dead)
            return;
        ability.AddHP(value);
        if (display)
        {
            Color color = value < 0 ? GameDefine.HurtColor : GameDefine.HealColor;
            string text = value > 0 ? "+" + value : value.ToString();
            stageSystem.DisplayDamageOverlay(getPoint001().position, text, color, critical);
        }
        if (ability.HP <= 0)
        {
            if (EnabledDeadCount)
                RunDeadEvent();
            DestroySelf(false, true, false);
        }
    }

    public void AddMP(int value, bool display)
    {
        ability.AddMP(value);
        // Zero shows as "0 MP".
        if (display)
            stageSystem.DisplayMessage(getPoint001().position, (value > 0 ? "+" : "") + value + " MP", GameDefine.MPColor);
    }

    public void DisplayMiss()
    {
        stageSystem.DisplayMiss(getPoint001().position);
    }

    public void DisplayBuff(string text)
    {
        stageSystem.DisplayBuff(getPoint001().position, text);
    }

    public void DisplayDeBuff(string text)
    {
        stageSystem.DisplayDeBuff(getPoint001().position, text);
    }

    public void RunDeadEvent()
    {
        stageSystem.runDeadEvent(this);
    }

    // immediate: 立即移除物件, countDead: 計入死亡數, removeFromStage: 從關卡單位列表移除
    public void DestroySelf(bool immediate, bool countDead, bool removeFromStage)
    {
        if (!countDead)
            EnabledDeadCount = false;
        bool wasDead = dead;
        dead = true;
        StopMoving();
        Occupy(null);
        if (removeFromStage)
            stageSystem.removeUnit(this);
        if (!wasDead && onUnitDestroyedE != null)
            onUnitDestroyedE(this);

        if (immediate)
        {
            Destroy(gameObject);
        }
        else
        {
            PlayAnimation(AnimationType.AniDie);
            LayerSwitch.changeLayer(gameObject, LayerManager.GetLayerUnitDie(), true);
        }
    }

    public void ShowThisUnit()
    {
        // Only a living unit on the invisible AI layer is moved, to the visible AI layer.
        if (!IsDestroyed() && gameObject.layer == LayerManager.GetLayerUnitAIInvisible())
            LayerSwitch.changeLayer(gameObject, LayerManager.GetLayerUnitAI(), true);
    }
    #endregion

    #region 動作
    void PlayAnimation(AnimationType type)
    {
        PlayAnimation(type.ToString());
    }

    void PlayAnimation(string clip)
    {
        UnitAnimation anim = GetComponent<UnitAnimation>();
        if (null != anim)
            anim.Play(clip);
    }

    public void playActData(string actName)
    {
        // The effect is attached at point000 and destroyed after 3 seconds.
        GameObject effect = ResourceManager.Instance.GetEffect(actName);
        if (null == effect)
            return;
        effect.transform.parent = transform;
        effect.transform.position = getPoint000().position;
        Destroy(effect, 3f);
    }

    public float pushAttackState(int motionID, GameObject destination, List<GameObject> range)
    {
        return pushAttackState(motionID.ToString(), destination, range);
    }

    // 播放攻擊動作，動作中途通知技能系統命中/迴避及顯示傷害；回傳動作所需時間
    public float pushAttackState(string actName, GameObject destination, List<GameObject> range)
    {
        PlayAnimation(actName);
        if (null == destination && range.Count == 0)
            return 1.0f;
        StartCoroutine(AttackRoutine(destination, new List<GameObject>(range)));
        return 1.0f;
    }

    /// <summary>
    /// After 0.4 seconds, the routine stops if no skill is current. Otherwise it sends NextSkill
    /// with the destination to this object's components, then for each target sends a miss or a hit
    /// with the front-hurt clip, followed by ShowDamage to this object.
    /// </summary>
    IEnumerator AttackRoutine(GameObject destination, List<GameObject> range)
    {
        yield return new WaitForSeconds(0.4f);
        SkillSystem skillSystem = getSkillSystem();
        if (null == skillSystem.CurrentSkill)
            yield break;
        if (null != destination)
            SendMessage("NextSkill", destination, SendMessageOptions.DontRequireReceiver);
        string hurtAct = AnimationType.AniFrontHurt.ToString();
        foreach (GameObject target in range)
        {
            if (null == target)
                continue;
            if (skillSystem.CheckSkillMiss(target))
                target.SendMessage("NotifyMiss", SendMessageOptions.DontRequireReceiver);
            else
                target.SendMessage("NotifyHit", hurtAct, SendMessageOptions.DontRequireReceiver);
            SendMessage("ShowDamage", target, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void pushHitState(string hitAct)
    {
        PlayAnimation(hitAct);
    }

    public void pushMissState()
    {
        // A miss plays the sidestep clip.
        PlayAnimation(AnimationType.AniSidestep01);
    }
    #endregion
}
