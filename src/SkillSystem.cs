/*
 * Keeps one unit's skills and carries a skill from choice to effect. SetSkill or SetSkillByIndex
 * picks a skill and fills Distance, the tiles it may be aimed at. SetDestinationTile then picks a
 * tile from Distance and fills Range, the tiles it would affect. ActiveSkill and CastSkill check
 * that state, and onAttack pays the cost, has the skill's type handler compute results, plays the
 * attack and clears the selection. Start must run first, because it sets Owner and the handlers.
 * Shape prefabs that find tiles are pooled statically and shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

[RequireComponent(typeof(BuffSystem))]
public class SkillSystem : MonoBehaviour
{
    /// <summary>
    /// Signature of the static GetTile lookup, which maps a world position to a tile or to null.
    /// </summary>
    public delegate Tile GetTileHandler(Vector3 Position);
    public SkillState CurrentSkill { get { return currentSkill; } private set { currentSkill = value; } }
    private UnitTB Owner;
    Tile DestinationTile;
    /// <summary>
    /// Shape prefabs keyed by their AttackDistance or EffectRange name. Each is fetched once, stays
    /// inactive, and is switched on only while tiles are probed.
    /// </summary>
    static Dictionary<string, GameObject> ColliderPool = new Dictionary<string, GameObject>();
    private SkillState currentSkill;
    /// <summary>
    /// Skills this unit owns, in the order InitializeSkillPool added them. GetSkillByIndex,
    /// GetSkillIndex and SetData all work with positions in this list.
    /// </summary>
    List<SkillState> SkillPool = new List<SkillState>();
    /// <summary>
    /// One handler per skill type, built in Start. The handler for CurrentSkill computes and then
    /// applies that skill's results.
    /// </summary>
    Dictionary<_SkillType, BaseSkill> skillFactory = new Dictionary<_SkillType, BaseSkill>();
    /// <summary>
    /// Tiles the current skill may be aimed at, filled by DetectAttackDistance. It is null when no
    /// skill is selected.
    /// </summary>
    List<Tile> Distance;
    /// <summary>
    /// Tiles the current skill would affect around DestinationTile, filled by DetectAttackRange.
    /// </summary>
    List<Tile> Range;
    /// <summary>
    /// RangeCenter and RangeRotation are set only for line areas, and UsingRangeCenter is reset to
    /// false on every range detection.
    /// </summary>
    public Vector3 RangeCenter;
    public bool UsingRangeCenter;
    public Quaternion RangeRotation;
    BuffSystem BuffSys;
    public static GetTileHandler GetTile;
    /// <summary>
    /// Empties the shared shape pool but does not destroy the pooled objects.
    /// </summary>
    public static void ClearCollider()
    {
        if(ColliderPool != null)
            ColliderPool.Clear();
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException if no handler exists for the skill type,
    /// as is the case before Start has run.
    /// </summary>
    public float GetSkillAVE(SkillState state, UnitTB Target)
    {
        return skillFactory[state.dbf.skillType].GetAVE(Owner, Target, state.dbf);
    }

    public int SkillCount()
    {
        return SkillPool.Count;
    }

    public SkillState GetSkillByIndex(int index)
    {
        // A negative index, or one at or beyond Count, gives null instead of throwing.
        if (SkillPool.Count <= index || 0 > index)
            return null;

        return SkillPool[index];
    }

    public SkillState GetSkillByGUID(int GUID)
    {
        // Linear scan, and if GUIDs repeat the first match wins.
        foreach(var s in SkillPool)
        {
            if (s.dbf.GUID == GUID)
                return s;
        }
        return null;
    }

    public bool SetSkillByIndex(int index, bool ignoreMPAndCooldown)
    {
        SkillState Skill = GetSkillByIndex(index);
        if (Skill == null)
            return false;

        // The forced path skips the MP and cooldown check and always measures from the owner's
        // tile.
        if (ignoreMPAndCooldown)
        {
            // Cached line-of-sight results belong to the previous selection, so they are dropped
            // before Distance is recomputed.
            ObstacleCache.Clear();
            Distance = null;
            CurrentSkill = Skill;
            DetectAttackDistance(CurrentSkill.dbf, Owner.occupiedTile, out Distance);
            return true;
        }

        // Otherwise the checked path runs, and it may reject the skill.
        return SetSkill(Skill.dbf.GUID);
    }
    public bool SetSkill(int GUID)
    {
        return SetSkill(GUID, Owner.occupiedTile);
    }

    /// <summary>
    /// Selects the skill only if IsAvailable reports success for the owner's current MP. On failure
    /// the previous selection and Distance stay unchanged. root is the tile that distances are
    /// measured from.
    /// </summary>
    public bool SetSkill(int GUID, Tile root)
    {
        bool result = false;
        SkillState Skill = GetSkillByGUID(GUID);
        if (Skill == null)
            return false;

        if (Skill.IsAvailable(Owner.ability.MP) == _AbilityStatus.Success)
        {
            CurrentSkill = Skill;
            result = true;
            Distance = null;
            // Obstacle results are keyed only by tile names, so they would be stale for a new
            // root.
            ObstacleCache.Clear();
            DetectAttackDistance(CurrentSkill.dbf, root, out Distance);
        }
        return result;
    }

    /// <summary>
    /// Resets the skill, Distance and Range, but leaves DestinationTile set.
    /// </summary>
    public void ClearSkill()
    {
        CurrentSkill = null;

        if (Distance != null)
        {
            Distance.Clear();
        }
        Distance = null;

        if (Range != null)
        {
            Range.Clear();
        }
        Range = null;
    }

    /// <summary>
    /// Returns true only when a skill is selected and affordable, tile lies in Distance, tile is a
    /// valid select target, and at least one tile in Range is a valid hit target.
    /// SetDestinationTile must have filled Range before this is called.
    /// </summary>
    public bool ActiveSkill(Tile tile)
    {
        if (CurrentSkill == null)
        {
            return false;
        }
        else
        {
            if (CurrentSkill.IsAvailable(Owner.ability.MP) != _AbilityStatus.Success)
                return false;
        }

        if (Distance == null)
        {
            return false;
        }

        int index = Distance.IndexOf(tile);
        if (index >= 0)
        {
            if (!CurrentSkill.isValidSelectTarget(tile, Owner))
                return false;

            if (0 < Range.Count)
            {
                foreach (Tile t in Range)
                {
                    if (CurrentSkill.isValidHitTarget(t, Owner))
                        return true;
                }
            }
        }else
        {
            return false;
        }

        return false;
    }

    /// <summary>
    /// Line-of-sight results for the current selection, keyed by the source tile name followed by
    /// the target tile name. It is cleared whenever a skill is selected.
    /// </summary>
    Dictionary<string, bool> ObstacleCache = new Dictionary<string, bool>();
    /// <summary>
    /// Returns true when something blocks the straight line between the tiles. The ray starts 2
    /// units above the source and runs the full tile-to-tile length: a source at (0,0,0) and a
    /// target at (3,0,4) give a ray of length 5 from (0,2,0) to (3,2,4). A hit that is not part of
    /// a unit always blocks. A unit blocks only if it stands on neither end tile.
    /// </summary>
    private bool DetectObstacle(Tile SourceTile, Tile TargetTile)
    {
        string key = SourceTile.name + TargetTile.name;
        bool cache = false;
        if (ObstacleCache.TryGetValue(key, out cache))
            return cache;

        Vector3 SourcePos = SourceTile.transform.position;
        Vector3 TargetPos = TargetTile.transform.position;
        Vector3 RayStart = SourcePos + new Vector3(0.0f, 2.0f, 0.0f);
        Vector3 V = TargetPos - SourcePos;
        float distance = V.magnitude;

        bool result = false;
        // Only colliders on the layers in this mask are tested.
        int layerMask = 114692;
        RaycastHit[] hits = Physics.RaycastAll(RayStart, V, distance, layerMask);
        for (int i = 0; i < hits.Length; i++)
        {
            // The hit collider can sit on a child object, so the unit is found by walking up the
            // parent chain.
            UnitTB unit = FindUnitTB(hits[i].collider.transform);
            if (null == unit)
            {
                result = true;
                break;
            }
            else
            {
                if (TargetTile.unit == unit || SourceTile.unit == unit)
                    continue;
                else
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }
   

    /// <summary>
    /// Walks from the given transform up through its parents and returns the first UnitTB found, or
    /// null once the root is passed.
    /// </summary>
    UnitTB FindUnitTB(Transform child)
    {
        for (Transform t = child; null != t; t = t.transform.parent)
        {
            UnitTB unit = t.GetComponent<UnitTB>();
            if (null != unit)
                return unit;
        }
        return null;
    }

    /// <summary>
    /// Builds the tiles the skill can target from SourceTile. Stage-distance skills take every
    /// walkable tile of the grid. Other skills place the named shape prefab at the source tile and
    /// collect the walkable tiles under its boxes. Unless the skill disables it, tiles blocked by
    /// DetectObstacle are then dropped. distance is always a new list, so an empty result means
    /// nothing can be reached.
    /// </summary>
    public void DetectAttackDistance(SkillDBF dbf, Tile SourceTile, out List<Tile> distance)
    {
        List<Tile> candidates = new List<Tile>();
        distance = new List<Tile>();
        if (dbf.IsStageDistance())
        {
            //由地板決定
            Tile[] all = UnitTB.stageSystem.gridManager.allTiles.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].walkable)
                    candidates.Add(all[i]);
            }
        }
        else
        {
            //由物件決定
            GameObject originalCollider;
            // The shape is fetched once per name and reused after that.
            if (!ColliderPool.TryGetValue(dbf.AttackDistance, out originalCollider))
            {
                originalCollider = ResourceManager.Instance.GetFightObject(dbf.AttackDistance, true);
                ColliderPool.Add(dbf.AttackDistance, originalCollider);
            }
            // The shape is active only while it probes and is switched off again right after.
            originalCollider.SetActive(true);
            bool found = DetectTileByCollider(SourceTile.transform.position, originalCollider, candidates);
            originalCollider.SetActive(false);

        }

        // Each candidate is kept only if the line from SourceTile to it is clear.
        if (!dbf.IsDisableDetectObstacle())
        {
            foreach (Tile tile in candidates)
            {
                bool unreachable = DetectObstacle(SourceTile, tile);
                if (!unreachable)
                {
                    distance.Add(tile);
                }
            }
        }
        else
        {
            distance.AddRange(candidates);
        }

    }

    /// <summary>
    /// Computes Range for the current skill toward TargetTile, using this selection's Distance, and
    /// always starts from a fresh list.
    /// </summary>
    private void DetectAttackRange(Tile SourceTile, Tile TargetTile)
    {
        Range = new List<Tile>();
        DetectAttackRange(CurrentSkill.dbf, SourceTile, TargetTile, Distance, Range);
    }

    /// <summary>
    /// Appends to OutRange the tiles the skill affects when aimed at TargetTile. All-range skills
    /// reuse the whole distance list, and other skills probe with the EffectRange shape. Line areas
    /// are turned toward the target and anchored on the source tile instead of the target. The
    /// obstacle check still measures from SourceTile.
    /// </summary>
    private void DetectAttackRange(SkillDBF dbf, Tile SourceTile, Tile TargetTile, List<Tile> distance, List<Tile> OutRange)
    {
        UsingRangeCenter = false;
        List<Tile> candidates = new List<Tile>();
        if (dbf.IsAllRange())
        {
            candidates.AddRange(distance);
        }
        else
        {
            GameObject originalCollider;
            if (!ColliderPool.TryGetValue(dbf.EffectRange, out originalCollider))
            {
                originalCollider = ResourceManager.Instance.GetFightObject(dbf.EffectRange, true);
                ColliderPool.Add(dbf.EffectRange, originalCollider);
            }
            originalCollider.SetActive(true);

            Vector3 TileCenter = TargetTile.transform.position;

            if (dbf.targetArea == _TargetArea.Line)
            {
                Vector3 tmp = SourceTile.transform.position - TargetTile.transform.position;
                int round = 90;
                float angle = 0;
                Vector2 V = new Vector2(TargetTile.transform.position.x - SourceTile.transform.position.x, TargetTile.transform.position.z - SourceTile.transform.position.z);
                // Adding 45 and flooring to a multiple of 90 snaps the direction to the nearest
                // quarter. For example, 130 becomes 175 and then 90, while 320 becomes 5 and then
                // 0.
                angle = (Utility.VectorToAngle(V) + 45) % 360;
                angle = (int)(angle / round) * round;

                float RotationY = 0;
                // Each quarter maps to a Y rotation for the shape, and any other value leaves
                // RotationY at 0.
                switch ((int)angle)
                {
                    case 0: RotationY = 90; break;
                    case 90: RotationY = 0; break;
                    case 180: RotationY = 270; break;
                    case 270: RotationY = 180; break;
                }
                originalCollider.transform.rotation = Quaternion.Euler(0, RotationY, 0);
                TileCenter = SourceTile.transform.position;

                // RangeCenter is the average world position of the shape's root and all its child
                // transforms. It is measured with the shape at the origin and then shifted to the
                // source tile.
                Transform[] ts = originalCollider.GetComponentsInChildren<Transform>();
                RangeCenter = Vector3.zero;
                originalCollider.transform.position = Vector3.zero;
                foreach (var t in ts)
                {
                    RangeCenter += t.position;
                }
                RangeCenter = RangeCenter / ts.Length;
                RangeCenter= RangeCenter + TileCenter;

                // Points opposite the shape's own rotation.
                RangeRotation = Quaternion.Euler(0, 180 + RotationY, 0);
                UsingRangeCenter = true;
            }

            // For line areas this moves the shape from the origin onto the source tile.
            bool found = DetectTileByCollider(TileCenter, originalCollider, candidates);

            originalCollider.SetActive(false);
        }
        if (!dbf.IsDisableDetectObstacle())
        {
            foreach (Tile tile in candidates)
            {
                bool unreachable = DetectObstacle(SourceTile, tile);
                if (!unreachable)
                    OutRange.Add(tile);
            }
        }
        else
        {
            OutRange.AddRange(candidates);
        }
    }

    /// <summary>
    /// A variant probe that sends each box's top point through the static GetTile delegate instead
    /// of raycasting. It adds nothing when GetTile is unset and does not check walkable.
    /// </summary>
    bool DetectTileByCollider2(Vector3 position, GameObject collider, List<Tile> hitTiles)
    {
        bool found = false;
        if (null != collider)
        {
            collider.transform.position = position;
            BoxCollider[] ColA = collider.GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i < ColA.Length; i++)
            {
                BoxCollider CUnit = ColA[i];
                CUnit.enabled = false;
                Vector3 RayStart = CUnit.transform.position + new Vector3(0, CUnit.transform.localScale.y * CUnit.size.y / 2f, 0.0f);
                if (GetTile != null)
                {
                    Tile tile = GetTile.Invoke(RayStart);
                    if (null != tile)
                    {
                        hitTiles.Add(tile);
                        found = true;
                    }
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Moves the shape to position, then for each child box casts a ray straight down from the
    /// box's top through its full height and adds the first walkable tile it hits. With
    /// localScale.y 2 and size.y 1, the ray starts 1 unit above the box and is 2 units long. Boxes
    /// are disabled first so the rays ignore the shape itself, and they stay disabled. A tile under
    /// two boxes is added twice.
    /// </summary>
    bool DetectTileByCollider(Vector3 position, GameObject collider, List<Tile> hitTiles)
    {
        bool found = false;
        if (null != collider)
        {
            collider.transform.position = position;
            BoxCollider[] ColA = collider.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider CUnit in ColA)
            {
                CUnit.enabled = false;
                Vector3 RayStart = CUnit.transform.position + new Vector3(0.0f, CUnit.transform.localScale.y * CUnit.size.y / 2f, 0.0f);
                RaycastHit[] hits = Physics.RaycastAll(RayStart, Vector3.down, CUnit.transform.localScale.y * CUnit.size.y);
                foreach (RaycastHit hit in hits)
                {
                    Tile tile = hit.collider.GetComponent<Tile>();
                    if (null != tile && tile.walkable)
                    {
                        hitTiles.Add(tile);
                        found = true;
                        break;
                    }
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Aims from the tile the owner occupies.
    /// </summary>
    public bool SetDestinationTile(Tile tile)
    {
        return SetDestinationTile(Owner.occupiedTile, tile);
    }

    /// <summary>
    /// A null tile resets Range to empty and reports success without changing DestinationTile.
    /// Otherwise the tile must be in Distance of a selected skill, and then it becomes
    /// DestinationTile and Range is recomputed from sourceTile.
    /// </summary>
    public bool SetDestinationTile(Tile sourceTile, Tile tile)
    {
        if (null == tile)
        {
            Range = new List<Tile>();
            return true;
        }

        if (CurrentSkill == null)
        {
            return false;
        }


        if (Distance == null)
        {
            return false;
        }

        int index = Distance.IndexOf(tile); //complexity = O(n)
        if (index == -1)
        {
            return false;
        }

        DestinationTile = tile;
        DetectAttackRange(sourceTile, tile);
        return true;
    }

    public Tile GetDestinationTile()
    {
        return DestinationTile;
    }

    /// <summary>
    /// Checks only that the last range detection found at least one tile. It does not check
    /// targets, MP or cooldown.
    /// </summary>
    public bool CastSkill()
    {
        if (Range == null)
        {
            return false;
        }

        if (Range.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gives a copy, so callers cannot change Distance. The list is empty, never null, when no
    /// skill is selected.
    /// </summary>
    public bool GetDistance(out List<Tile> outputDistance)
    {
        outputDistance = new List<Tile>();
        if (Distance != null)
        {
            outputDistance.AddRange(Distance.ToArray());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives a copy of Range, or an empty list with false before a destination is set.
    /// </summary>
    public bool GetRange(out List<Tile> outputRange)
    {
        outputRange = new List<Tile>();
        if (Range != null)
        {
            outputRange.AddRange(Range.ToArray());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Needs a selected skill and a Range that has already been computed.
    /// </summary>
    public List<Tile> GetRealRange()
    {
        return GetRealRange(CurrentSkill.dbf, Range);
    }

    /// <summary>
    /// Keeps, in order, the tiles in range that pass the skill's hit-target test for the owner.
    /// </summary>
    public List<Tile> GetRealRange(SkillDBF skill, List<Tile> range)
    {
        List<Tile> tiles = new List<Tile>();
        Tile[] tileArray = range.ToArray();
        foreach (Tile tile in tileArray)
        {
            bool validSkillTarget = SkillState.isValidHitTarget(skill, tile, Owner);
            if (validSkillTarget)
            {
                tiles.Add(tile);
            }
        }
        return tiles;
    }

    /// <summary>
    /// IDs that are not in the skill data are skipped without error.
    /// </summary>
    private void AddSkillState(int id)
    {
        SkillDBF dbf = GameDataDB.SkillDB.GetData(id);
        if (dbf != null)
        {
            SkillPool.Add(new SkillState(dbf));
        }
    }

    /// <summary>
    /// Army ability skills are added first and the role's own skill last, so the role skill ends up
    /// at the last index.
    /// </summary>
    private void InitializeSkillPool(int roleGUID, int armyGUID)
    {
        RoleDBF role = GameDataDB.RoleDB.GetData(roleGUID);
        ArmyDBF army = GameDataDB.ArmyDB.GetData(armyGUID);
        int[] AbilitySkills = army.GetArmyAbilityDBF().SkillList;

        foreach (var skillID in AbilitySkills)
        {
            AddSkillState(skillID);
        }

        AddSkillState(role.RoleSkill);
    }

    /// <summary>
    /// Runs once. It returns early if Owner is already set or the object has no UnitTB, and in that
    /// case the pool and the handlers stay empty.
    /// </summary>
    public void Start()
    {
        if (null != Owner)
            return;
        Owner = GetComponent<UnitTB>();
        if (null == Owner)
            return;

        InitializeSkillPool(Owner.ability.Role.roleGUID, Owner.ability.Role.armyGUID);

        skillFactory.Add(_SkillType.Damage, new DamageSkill(Owner, this));
        skillFactory.Add(_SkillType.Heal, new HealSkill(Owner, this));
        skillFactory.Add(_SkillType.RegainMP, new RegainMPSkill(Owner, this));
        skillFactory.Add(_SkillType.Destroy, new DestroySkill(Owner, this));
        skillFactory.Add(_SkillType.Unlock, new UnlockSkill(Owner, this));
        skillFactory.Add(_SkillType.Purge, new PurgeSkill(Owner, this));
        skillFactory.Add(_SkillType.Summon, new SummonSkill(Owner, this));
        skillFactory.Add(_SkillType.Alchemy, new AlchemySkill(Owner, this));
        skillFactory.Add(_SkillType.Rob, new RobSkill(Owner, this));
        skillFactory.Add(_SkillType.Buff, new BuffSkill(Owner, this));
        skillFactory.Add(_SkillType.Debuff, new DebuffSkill(Owner, this));
        skillFactory.Add(_SkillType.Move, new MoveSkill(Owner, this));

        BuffSys = GetComponent<BuffSystem>();
    }

    /// <summary>
    /// Uses the current skill, DestinationTile and the hit-filtered Range.
    /// </summary>
    public void getRealRangeAndDestination(out GameObject destination, out List<GameObject> range)
    {
        getRealRangeAndDestination(CurrentSkill.dbf, DestinationTile, GetRealRange(), out destination, out range);

        
    }

    /// <summary>
    /// Turns tiles into the objects a skill acts on. Unit types use the destination tile's unit, if
    /// there is one, and each tile's unit once. Tile keeps every tile, and EmptyTile keeps only
    /// tiles without a unit. Other target types leave destination null and range empty. The
    /// destination always comes from the DestinationTile field.
    /// </summary>
    public void getRealRangeAndDestination(SkillDBF skill, Tile dest, List<Tile> tiles, out GameObject destination, out List<GameObject> range)
    {
        range = new List<GameObject>();
        destination = null;

        switch(skill.TargetType())
        {
            case _AbilityTargetType.AllUnits:
            case _AbilityTargetType.Friendly:
            case _AbilityTargetType.Hostile:
                if (null != DestinationTile.unit)
                    destination = DestinationTile.unit.gameObject;
                foreach (Tile tile in tiles)
                {
                    // A unit found on more than one tile is added only once.
                    if (!range.Contains(tile.unit.gameObject))
                        range.Add(tile.unit.gameObject);
                }
                break;
            case _AbilityTargetType.Tile:
                destination = DestinationTile.gameObject;
                foreach (Tile tile in tiles)
                {
                    range.Add(tile.gameObject);
                }
                break;
            case _AbilityTargetType.EmptyTile:
                destination = DestinationTile.gameObject;
                foreach (Tile tile in tiles)
                {
                    if (tile.isNoUnit())
                        range.Add(tile.gameObject);
                }
                break;
        }
    }

    /// <summary>
    /// Picks a generic motion name when acting is skipped. Heal, RegainMP, Purge, Buff and Move get
    /// the heal motion, and every other type gets the attack motion.
    /// </summary>
    private string ConvertSkipActName(SkillDBF dbf)
    {
        switch (dbf.skillType)
        {
            case _SkillType.Heal:
            case _SkillType.RegainMP:
            case _SkillType.Purge:
            case _SkillType.Buff:
            case _SkillType.Move:
                return "heal_easy";

            case _SkillType.Damage:
            case _SkillType.Destroy:
            case _SkillType.Unlock:
            case _SkillType.Summon:
            case _SkillType.Alchemy:
            case _SkillType.Rob:
            case _SkillType.Debuff:
                return "attack_easy";
        }
        return "attack_easy";
    }

    /// <summary>
    /// A counterattack pays no MP, uses no attack and starts no cooldown. Results are computed
    /// before the attack state is pushed, and the value it returns is the time waited. The skill is
    /// cleared one frame after that wait.
    /// </summary>
    public IEnumerator onAttack(bool skipActing, bool CounterAttack)
    {
        if (!CounterAttack)
        {
            DoSkillCost();
        }
        GameObject destination = null;
        List<GameObject> range = new List<GameObject>();
        getRealRangeAndDestination(out destination, out range);

        skillFactory[CurrentSkill.dbf.skillType].Calculate();
        // Must wait after calculation for accurate Ave time.
        float waitTime = 0f;

        if (skipActing)
        {
            waitTime = Owner.pushAttackState(ConvertSkipActName(CurrentSkill.dbf), destination, range);
        }
        else
        { 
            waitTime = Owner.pushAttackState(CurrentSkill.dbf.MotionAttackID, destination, range);
        }
        yield return null;
        yield return new WaitForSeconds(waitTime);
        yield return null;
        ClearSkill();
    }

    /// <summary>
    /// Gives the owner one attack again, lowers each cooling skill's cooldown by one, and passes
    /// the round on to BuffSystem if there is one.
    /// </summary>
    public void OnNewRound(int roundCounter)
    {
        Owner.attackRemain = 1;
        foreach (SkillState skill in SkillPool)
        {
            if (skill.isCooldown())
                skill.cooldown--;
        }
        if (null != BuffSys)
            BuffSys.OnNewRound(roundCounter);
    }

    /// <summary>
    /// Takes the current skill's MP cost, uses up one attack and starts the skill's full cooldown.
    /// </summary>
    private void DoSkillCost()
    {
        Owner.AddMP(-CurrentSkill.dbf.cost, false);
        Owner.attackRemain--;
        CurrentSkill.cooldown = CurrentSkill.dbf.Cooldown;
    }

    /// <summary>
    /// Plays the owner's miss state along with a fixed sound.
    /// </summary>
    private void NotifyMiss()
    {
        Owner.pushMissState();

        MusicControlSystem.PlaySound("a001_b_005", 1);
    }

    /// <summary>
    /// A destroyed owner skips the hit state.
    /// </summary>
    private void NotifyHit(string HitAct)
    {
        Debug.Log("NotifyHit");
        if (!Owner.IsDestroyed())
            Owner.pushHitState(HitAct);

    }

    private void NotifySoundTrigger(string soundName)
    {
        Debug.Log("NotifySoundTrigger");
        MusicControlSystem.PlaySound(soundName, 1);
    }

    /// <summary>
    /// Applies the current handler's stored result to Target. Nothing happens without a selected
    /// skill or a handler for its type.
    /// </summary>
    private void ShowDamage(GameObject Target)
    {
        Debug.Log("顯示Damage");
        if (CurrentSkill == null)
            return;

        if (skillFactory.ContainsKey(CurrentSkill.dbf.skillType))
            skillFactory[CurrentSkill.dbf.skillType].Implement(Target);
    }

    /// <summary>
    /// Chains the current skill's NextSkill onto Target. The tile is taken from the target itself,
    /// or for a unit from the tile it occupies.
    /// </summary>
    private void NextSkill(GameObject Target)
    {
        SkillDBF nextSkill = GameDataDB.SkillDB.GetData(CurrentSkill.dbf.NextSkill);
        UnitTB nUnit = Target.GetComponent<UnitTB>();
        Tile tile = Target.GetComponent<Tile>();
        if (null == tile)
        {
            tile = nUnit.occupiedTile;
        }

        DoNextSkill(nUnit, tile, nextSkill);
    }


    /// <summary>
    /// Runs a follow-up skill at once, with no cost or animation, through a new handler so the main
    /// handler's stored results stay intact. Distance and range are measured from the owner's tile
    /// toward DestinationTile, which Self-area skills reset to the owner's tile. After applying the
    /// skill to every object in range, it recurses with that skill's own NextSkill for each object
    /// and stops when the lookup gives null.
    /// </summary>
    private void DoNextSkill(UnitTB unit, Tile tile, SkillDBF skill)
    {
        if (skill != null)
        {

            if(skill.targetArea == _TargetArea.Self)
            {
                DestinationTile = Owner.occupiedTile;
            }

            BaseSkill nextSkillFactory = CloneSkill(skill.skillType);
            GameObject destination = null;
            List<GameObject> range = new List<GameObject>();

            // A local list, so the selection's Distance field is left unchanged.
            List<Tile> Distance;
            DetectAttackDistance(skill, Owner.occupiedTile, out Distance);
            List<Tile> rangeTiles = new List<Tile>();
            DetectAttackRange(skill, Owner.occupiedTile, DestinationTile, Distance, rangeTiles);
            List<Tile> realRange = GetRealRange(skill, rangeTiles);
            getRealRangeAndDestination(skill, DestinationTile, realRange, out destination, out range);
            nextSkillFactory.CalculateAndCheck(skill, destination, range);
            
            foreach (GameObject gameObject in range)
            {
                nextSkillFactory.Implement(gameObject, skill);
            }

            skill = GameDataDB.SkillDB.GetData(skill.NextSkill);
            foreach (GameObject gameObject in range)
            {
                UnitTB tmpUnit = gameObject.GetComponent<UnitTB>();
                Tile tmpTile = gameObject.GetComponent<Tile>();
                if (null == tmpTile)
                {
                    tmpTile = tmpUnit.occupiedTile;
                }
                DoNextSkill(tmpUnit, tmpTile, skill);
            }
        }
    }


    /// <summary>
    /// Returns false without a skill or handler, and otherwise lets the handler decide.
    /// </summary>
    public bool CheckSkillMiss(GameObject target)
    {
        if (currentSkill == null)
            return false;

        if (skillFactory.ContainsKey(currentSkill.dbf.skillType))
        {
            BaseSkill skill = skillFactory[currentSkill.dbf.skillType];
            return skill.CheckMiss(target);
        }
        return false;
    }

    /// <summary>
    /// Copies saved cooldowns by position. Skills beyond the saved array keep their cooldown, and
    /// saved values beyond the pool are ignored.
    /// </summary>
    public void SetData( UnitData unitData )
    {
        for (int i = 0; i < SkillPool.Count; ++i)
        {
            if (unitData.skill.cooldown.Length > i)
            {
                SkillPool[i].cooldown = unitData.skill.cooldown[i];
            }
        }
    }

    public UnitTB GetCaster()
    {
        return Owner;
    }


    /// <summary>
    /// Builds a new handler of the given type, or gives null for a type that has no handler.
    /// </summary>
    private BaseSkill CloneSkill(_SkillType type)
    {
        switch (type)
        {
            case _SkillType.Damage:
                return new DamageSkill(Owner, this);
            case _SkillType.Heal:
                return new HealSkill(Owner, this);
            case _SkillType.RegainMP:
                return new RegainMPSkill(Owner, this);
            case _SkillType.Destroy:
                return new DestroySkill(Owner, this);
            case _SkillType.Unlock:
                return new UnlockSkill(Owner, this);
            case _SkillType.Purge:
                return new PurgeSkill(Owner, this);
            case _SkillType.Summon:
                return new SummonSkill(Owner, this);
            case _SkillType.Alchemy:
                return new AlchemySkill(Owner, this);
            case _SkillType.Rob:
                return new RobSkill(Owner, this);
            case _SkillType.Buff:
                return new BuffSkill(Owner, this);
            case _SkillType.Debuff:
                return new DebuffSkill(Owner, this);
            case _SkillType.Move:
                return new MoveSkill(Owner, this);
        }
        return null;
    }

    /// <summary>
    /// Position of the skill in SkillPool, or -1 when no skill matches.
    /// </summary>
    public int GetSkillIndex(int skillGUID)
    {
        for(int i=0; i< SkillPool.Count; i++)
        {
            if(SkillPool[i].dbf.GUID==skillGUID)
                return i;
        }
        return -1;
    }
}
