/*
 * What a unit drops when it dies: money between MinMoney and MaxMoney, and with chance Rate (0-1)
 * its angel guide card.
 */
using UnityEngine;

public class LootDrop : MonoBehaviour
{
	public static StageSystem stageSystem;

	public float Rate;
	public int AngelGuide;
	public int MinMoney;
	public int MaxMoney;

	public void SetData(UnitData data)
	{
		LootDropSaveData loot = data.lootDrop;
		Rate = loot.Rate;
		AngelGuide = loot.AngelGuide;
		MinMoney = loot.MinMoney;
		MaxMoney = loot.MaxMoney;
	}

	public void DropItem(UnitTB unit)
	{
		if (MaxMoney > 0)
		{
			int money = Random.Range(MinMoney, MaxMoney + 1);
			if (money > 0 && stageSystem.AddMoney(money))
			{
				stageSystem.DisplayMessage(unit.transform.position, "+" + money, GameDefine.LootDropColor);
			}
		}
		if (AngelGuide > 0 && Random.value < Rate)
		{
			stageSystem.AddAngelGuide(AngelGuide);
		}
	}
}
