/*
 * One army type: its small and large icons (TextureManager IDs) and its damage rate in percent
 * against other army types, keyed by their GUID; a type not listed takes 100%.
 */
using System;
using System.Collections.Generic;

public class ArmyTypeDBF : BaseDBF
{
	public int SmallIcon;
	public int LargeIcon;
	public Dictionary<int, int> Factor = new Dictionary<int, int>();	//對各兵種類型的傷害倍率 (%)

	public float getFactor(int TargetTypeGUID)
	{
		int Percent;
		if (!Factor.TryGetValue(TargetTypeGUID, out Percent))
		{
			Percent = 100;
		}
		return Percent / 100f;
	}
}
