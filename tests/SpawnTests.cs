using System.Linq;
using UnityEngine;
using Xunit;

// The enemy's reinforcements and loot in a stage battle.
public class SpawnTests
{
    static Tile Tile(string name) { return GameObject.Find(name).GetComponent<Tile>(); }

    // The bandit calls a copy onto Tile_5_5 in round 3, then every 2 rounds, but not while a unit stands there.
    [Fact]
    public void AUnitWithSpawnInfoCallsCopiesOntoItsFreeTileEverySpawnRound()
    {
        StageSystem stage = StageFixture.Battle();
        SpawnInfo spawn = stage.getUnit(11).gameObject.AddComponent<SpawnInfo>();
        spawn.FirstSpawnRoundID = 3;
        spawn.SpawnRound = 2;
        spawn.TileName = "Tile_5_5";
        int[] bandits = { 0, 1, 1, 2, 2, 2, 2, 3 };
        for (int round = 1; round <= 7; round++)
        {
            StageFixture.Turn(1);
            Assert.Equal(round, stage.roundID);
            Assert.Equal(bandits[round], stage.allUnits.Count(u => u.GetRoleID() == 11 && !u.IsDestroyed()));
            UnitTB copy = Tile("Tile_5_5").unit;
            if (round == 3) { Assert.False(copy.isFriend(stage.getUnit(1))); copy.SetOccupiedTile(Tile("Tile_5_3")); }
            // The artificer stands on the tile through round 5's spawn.
            if (round == 4 || round == 6) stage.getUnit(3).SetOccupiedTile(Tile(round == 4 ? "Tile_5_5" : "Tile_0_5"));
            GameRun.Click("btnStandby");
        }
    }

    // A fallen unit gives money in its range; its angel card drops only with its chance.
    [Fact]
    public void ADefeatedUnitDropsItsMoneyAndItsCardByChance()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB other = stage.CreateUnit(11, UnitType.Normal, "Tile_5_5"), bandit = stage.getUnit(11);
        foreach (UnitTB unit in new[] { other, bandit })
        {
            LootDrop loot = unit.gameObject.AddComponent<LootDrop>();
            loot.MinMoney = 10; loot.MaxMoney = 12;
            loot.AngelGuide = unit == other ? 1 : 2;
            loot.Rate = unit == other ? 0f : 1f;
        }
        other.AddHP(-10000, false, false);
        Assert.InRange(stage.AddOnMoney, 10, 12);
        Assert.Empty(stage.AddOnAngelGuide);
        bandit.AddHP(-10000, false, false);
        Assert.InRange(stage.AddOnMoney, 20, 24);
        Assert.Equal(new[] { 2 }, stage.AddOnAngelGuide);
    }
}
