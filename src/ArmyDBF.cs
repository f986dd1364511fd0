/*
 * One army (job) row: its ability row, type, icon, the model parts that Avatar builds it from,
 * the price and troop level to unlock it, and the army it grows out of (NeedArmy, 0 for none).
 */
using System;

public class ArmyDBF : BaseDBF
{
	public int ArmyAbility;			//ArmyAbility.DBF 編號
	public int ArmyType;			//ArmyType.DBF 編號
	public int ArmyIconID;			//兵種圖示 TextureManager.DBF 編號
	public int CostMoney;			//解鎖所需金錢
	public int TroopLv;				//解鎖所需部隊等級 Troop.DBF 編號
	public int NeedArmy;			//前置兵種 (0 : 沒有)
	public bool isAvatar;			//是否為紙娃娃模型

	public String Body = String.Empty;
	public String BodyMaterial = String.Empty;
	public String Fitting = String.Empty;
	public String Parts1 = String.Empty;
	public String Parts1Material = String.Empty;
	public String Parts2 = String.Empty;
	public String Parts2Material = String.Empty;
	public String Parts3 = String.Empty;
	public String Parts3Material = String.Empty;

	public ArmyAbilityDBF GetArmyAbilityDBF()
	{
		return GameDataDB.ArmyAbilityDB.GetData(ArmyAbility);
	}
}
