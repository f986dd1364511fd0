/*
 * Stores, for each target, the Tile component on that target and the tile value from the skill
 * data. Miss is set to false, so no hit roll is made. Implement later writes the stored value into
 * the tile's effect ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlchemySkill : BaseSkill
{
	public class AlchemyInfo:ValueInfo
	{
		public Tile tile;
		public int newTileID;
	}

	public AlchemySkill(UnitTB owner, SkillSystem system)
		: base(owner, system)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Alchemy;
	}


	protected override void Calculate(SkillDBF Skill, UnityEngine.GameObject Destination, List<GameObject> Targets)
	{
		foreach (GameObject Target in Targets)
		{
			AlchemyInfo value = new AlchemyInfo();
			Tile tile = Target.GetComponent<Tile>();

			value.Target = Target;
			value.tile = tile;
			value.Miss = false;
			value.newTileID = Skill.TileName;

			AddToResult(value);
		}


	}

    public override void Implement(GameObject target)
	{
		// Needs an entry from the latest Calculate for this target with a Tile on it; otherwise
		// the assignment below has nothing to write to.
		AlchemyInfo alchemyInfo = GetResultValueByTarget<AlchemyInfo>(target);

		// 設置地型
		alchemyInfo.tile.tileEffectGUID = alchemyInfo.newTileID; 
	}
}
