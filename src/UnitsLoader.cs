/*
 * The parent of a stage's units. Initialize builds every unit laid out under it (a UnitInfo with
 * role, army, level and tile) that is not built yet; a party member's unit takes its RoleData.
 */
using UnityEngine;

public class UnitsLoader : MonoBehaviour
{
	public void Initialize()
	{
		StageSystem stageSystem = EOA4Application.instance.m_StageSystem;
		foreach (UnitInfo info in GetComponentsInChildren<UnitInfo>())
		{
			if (null != info.GetComponent<UnitTB>())
			{
				continue;
			}
			RoleData rd;
			if (null == stageSystem.roleList || !stageSystem.roleList.TryGetValue(info.m_GUID, out rd))
			{
				rd = new RoleData(info.m_GUID, info.m_ArmyGUID, UnitType.Normal);
				rd.Lv = info.Level;
			}
			info.RestoreGameObjectByRoleAbility(new RoleAbility(rd), info.m_TitleName);

			AIInfo ai = info.GetComponent<AIInfo>();
			if (null != ai)
			{
				ai.Initialize();
			}
		}
	}
}
