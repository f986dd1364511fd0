using System.Linq;
using UnityEngine;
using Xunit;

// Skills in a stage battle: the acting member opens a skill in its command menu and clicks the target's tile.
public class SkillTests
{
    // The command menu's button of the skill (by its icon), or null when the menu shows none.
    static GameObject Button(int skill)
    {
        string icon = GameDataDB.SkillDB.GetData(skill).SkillIcon;
        return Object.FindObjectsOfType<UIButton>().Select(b => b.gameObject)
            .FirstOrDefault(b => b.name == "buttonPattern(Clone)" && b.activeInHierarchy && b.GetComponentsInChildren<UISprite>().Any(s => s.spriteName == icon));
    }

    static void Cast(int skill, UnitTB target) { Cast(skill, target.occupiedTile.name); }

    static void Cast(int skill, string tile)
    {
        UICamera.Click(Button(skill));
        PlayerLoop.Frame();
        Assert.Equal("SelectTargetState", GameRun.State());
        GameRun.Click(tile);
        GameRun.Wait(3);
    }

    [Fact]
    public void HealRestoresAnAllysHPUpToItsMaxAndCostsMP()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB rowan = stage.getUnit(1);
        rowan.SetHP(rowan.MaxHP() - 5);
        UnitTB cleric = StageFixture.Turn(2);
        Cast(2, rowan);
        Assert.Equal(rowan.MaxHP(), rowan.HP());
        Assert.Equal(RoleAbility.MAX_MP - 2, cleric.ability.MP);
        Assert.True(cleric.IsActionCompleted());
    }

    // Prayer (cost 1, cooldown 2) gives an ally 3 MP; next round it can't be chosen again, nor Cleanse (cost 3) with 2 MP.
    [Fact]
    public void RegainMPRestoresMPThenCoolsDownAndASkillWithoutMPCantBeChosen()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB rowan = stage.getUnit(1);
        rowan.AddMP(-RoleAbility.MAX_MP, false);
        UnitTB cleric = StageFixture.Turn(2);
        Cast(3, rowan);
        Assert.Equal(3, rowan.ability.MP);
        Assert.Equal(RoleAbility.MAX_MP - 1, cleric.ability.MP);
        cleric.AddMP(-RoleAbility.MAX_MP, false);
        StageFixture.Turn(2);
        Assert.Equal(2, cleric.ability.MP);
        foreach (int skill in new[] { 3, 6 })
        {
            GameObject button = Button(skill);
            Assert.True(button.transform.Find("RedMask").gameObject.activeSelf);
            UICamera.Click(button);
            PlayerLoop.Frame();
            Assert.Equal("MoveState", GameRun.State());
        }
        Assert.Equal(1, cleric.getSkillSystem().GetSkillByGUID(3).cooldown);
    }

    // Battle Cry raises an ally's attack for 3 rounds; Hex lowers the enemy's attack and dodge for 2.
    [Fact]
    public void BuffAndDebuffChangeTheStatForTheirRoundsThenWearOff()
    {
        StageSystem stage = StageFixture.Battle();
        StageFixture.Turn(1);
        UnitTB cleric = stage.getUnit(2), bandit = stage.getUnit(11);
        int atk = cleric.ATK(), banditAtk = bandit.ATK();
        float dodge = bandit.AVE();
        Cast(10, cleric);
        Assert.Equal(atk + 10, cleric.ATK());
        StageFixture.Turn(2);
        Cast(11, bandit);
        Assert.Equal(banditAtk - 10, bandit.ATK());
        Assert.Equal(dodge - 5, bandit.AVE());
        for (int round = 2; round <= 4; round++)
        {
            StageFixture.Turn(1);
            Assert.Equal(round, stage.roundID);
            Assert.Equal(round < 3 ? banditAtk - 10 : banditAtk, bandit.ATK());
            Assert.Equal(round < 4 ? atk + 10 : atk, cleric.ATK());
            GameRun.Click("btnStandby");
        }
    }

    // Call Familiar (cost 4) brings the Ember Fox (role 21) onto an empty tile as the party's pet.
    [Fact]
    public void SummonCallsThePetOntoAnEmptyTile()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB artificer = StageFixture.Turn(3);
        Cast(7, "Tile_1_2");
        UnitTB fox = stage.getUnit(21);
        Assert.Equal("Tile_1_2", fox.occupiedTile.name);
        Assert.True(fox.IsPet() && fox.isFriend(artificer));
        Assert.Equal(RoleAbility.MAX_MP - 4, artificer.ability.MP);
    }

    // Transmute Ground turns the wounded cleric's tile into a healing spring, which gives 10 HP at the round's end.
    [Fact]
    public void AlchemyMakesAHealingSpringUnderAnAlly()
    {
        StageSystem stage = StageFixture.Battle();
        stage.getUnit(11).SetOccupiedTile(GameObject.Find("Tile_5_5").GetComponent<Tile>());
        UnitTB cleric = stage.getUnit(2);
        cleric.SetHP(cleric.MaxHP() - 20);
        StageFixture.Turn(3);
        Cast(8, "Tile_0_1");
        Assert.Equal(2, cleric.occupiedTile.tileEffectGUID);
        Assert.Equal(cleric.MaxHP() - 20, cleric.HP());
        StageFixture.Turn(3);
        Assert.Equal(cleric.MaxHP() - 10, cleric.HP());
    }

    // Cleanse (cost 3) turns the nearly beaten bandit (purgeable, role 12 when cleansed) into a member of the party.
    [Fact]
    public void PurgeTurnsAPurgeableEnemyIntoAPartyMember()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB bandit = stage.getUnit(11);
        bandit.SetHP(1);
        UnitTB cleric = StageFixture.Turn(2);
        Cast(6, bandit);
        UnitTB cleansed = stage.getUnit(12);
        Assert.True(bandit.IsDestroyed());
        Assert.Equal("Tile_2_1", cleansed.occupiedTile.name);
        Assert.True(cleansed.IsPurge() && cleansed.isFriend(cleric));
        Assert.Equal(RoleAbility.MAX_MP - 3, cleric.ability.MP);
    }

    // Pilfer hurts the bandit and takes its 50 money into the stage's purse.
    [Fact]
    public void RobHurtsAUnitThatCanBeRobbedAndTakesItsMoney()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB bandit = stage.getUnit(11);
        bandit.SetOccupiedTile(GameObject.Find("Tile_1_1").GetComponent<Tile>());
        StageFixture.Turn(2);
        Cast(9, bandit);
        Assert.Equal(50, stage.AddOnMoney);
        Assert.True(bandit.HP() < bandit.MaxHP());
    }

    // Pick Lock (cost 1) opens a lockable chest (role 31) beside the artificer: it is gone and its 30 money drops.
    [Fact]
    public void UnlockOpensALockableUnitAndDropsItsLoot()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB chest = stage.CreateUnit(31, UnitType.Normal, "Tile_1_2");
        LootDrop loot = chest.gameObject.AddComponent<LootDrop>();
        loot.MinMoney = loot.MaxMoney = 30;
        UnitTB artificer = StageFixture.Turn(3);
        Cast(5, chest);
        Assert.True(chest.IsDestroyed());
        Assert.Null(GameObject.Find("Tile_1_2").GetComponent<Tile>().unit);
        Assert.Equal(30, stage.AddOnMoney);
        Assert.Equal(RoleAbility.MAX_MP - 1, artificer.ability.MP);
    }

    // Demolish (cost 2) knocks down a destructible unit (role 32) beside the artificer; a chest (role 31) it can't target.
    [Fact]
    public void DestroyRemovesADestructibleUnitAndIsRefusedOnAnother()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB barricade = stage.CreateUnit(32, UnitType.Normal, "Tile_1_2");
        UnitTB chest = stage.CreateUnit(31, UnitType.Normal, "Tile_0_3");
        UnitTB artificer = StageFixture.Turn(3);
        UICamera.Click(Button(4));
        PlayerLoop.Frame();
        GameRun.Click(chest.occupiedTile.name);
        Assert.Equal("SelectTargetState", GameRun.State());
        GameRun.Click(barricade.occupiedTile.name);
        GameRun.Wait(3);
        Assert.True(barricade.IsDestroyed());
        Assert.Null(GameObject.Find("Tile_1_2").GetComponent<Tile>().unit);
        Assert.False(chest.IsDestroyed());
        Assert.Equal(RoleAbility.MAX_MP - 2, artificer.ability.MP);
    }

    // Mend chained to an all-round skill that gives 3 MP within its own reach, the cleric's tile alone: the
    // members within Mend's reach regain no MP, the cleric does.
    [Fact]
    public void AChainedAllRoundSkillReachesAsFarAsItsOwnDistance()
    {
        StageSystem stage = StageFixture.Battle();
        GameDataDB.SkillDB.AddData(new SkillDBF { GUID = 13, AttackDistance = "Range_Single", EffectRange = "Range_Single", skillType = _SkillType.RegainMP, RestoreMP = 3, SkillFlag = 16 });
        GameDataDB.SkillDB.GetData(2).NextSkill = 13;
        UnitTB rowan = stage.getUnit(1), cleric = stage.getUnit(2), artificer = stage.getUnit(3);
        rowan.SetHP(rowan.MaxHP() - 5);
        rowan.AddMP(-RoleAbility.MAX_MP, false);
        artificer.AddMP(-RoleAbility.MAX_MP, false);
        cleric.AddMP(-5, false);
        StageFixture.Turn(2);
        Cast(2, rowan);
        Assert.Equal(0, rowan.ability.MP);
        Assert.Equal(0, artificer.ability.MP);
        Assert.Equal(RoleAbility.MAX_MP - 5 - 2 + 3, cleric.ability.MP);
    }

    // Transmute Ground chained to Mend, then Prayer: the chain goes on from the cleric whom Mend reached.
    [Fact]
    public void ASkillChainedFromATileGoesOnThroughTheUnitsItReaches()
    {
        StageSystem stage = StageFixture.Battle();
        GameDataDB.SkillDB.GetData(8).NextSkill = 2;
        GameDataDB.SkillDB.GetData(2).NextSkill = 3;
        stage.getUnit(11).SetOccupiedTile(GameObject.Find("Tile_5_5").GetComponent<Tile>());
        UnitTB cleric = stage.getUnit(2);
        cleric.AddMP(-RoleAbility.MAX_MP, false);
        StageFixture.Turn(3);
        Cast(8, "Tile_0_1");
        Assert.Equal(3, cleric.ability.MP);
        Assert.Equal(2, cleric.occupiedTile.tileEffectGUID);
    }

    class Heard : MonoBehaviour
    {
        public System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
        void NotifyMiss(string act) { messages.Add("miss"); }
        void NotifyHit(string act) { messages.Add("hit"); }
        void ShowDamage(GameObject target) { messages.Add("damage " + target.name); }
    }

    // A bullet tells the target it reached that it was hit and has its damage shown; the one that dodged, that it was missed.
    [Fact]
    public void ABulletHitsTheTargetItReachesAndMissesTheOneThatDodged()
    {
        Heard owner = new GameObject("Archer").AddComponent<Heard>();
        Heard struck = new GameObject("Struck").AddComponent<Heard>();
        Heard dodger = new GameObject("Dodger").AddComponent<Heard>();
        dodger.transform.position = new Vector3(1f, 0f, 0f);
        BulletPath bullet = new GameObject("Bullet").AddComponent<BulletPath>();
        bullet.HitTrigger += (GameObject target, out bool isMiss) => isMiss = target == dodger.gameObject;
        ActEffectClip.BulletEffect effect = new ActEffectClip.BulletEffect { Speed = 10f };
        effect.HitActData.Name = "hurt";
        bullet.Launch(effect, dodger.gameObject, owner.gameObject, new System.Collections.Generic.List<GameObject> { struck.gameObject, dodger.gameObject });
        GameRun.Wait(1);
        Assert.Equal(new[] { "hit" }, struck.messages);
        Assert.Equal(new[] { "miss" }, dodger.messages);
        Assert.Equal(new[] { "damage Struck" }, owner.messages);
    }
}
