/*
 * Passes party leadership to the next eAlloy unit after the current leader and plays an effect at
 * AvatarTransform, which must be set before begin. The state pops itself after half a second.
 */
using UnityEngine;
using System.Collections;
using GameFramework;

public class ChangeLeaderState : EOA4ScenesState
	{
		public Transform AvatarTransform;
		
		public ChangeLeaderState(string name, string sceneName, GameApplication gameApplication)
			: base(name, sceneName, gameApplication)
		{
		}				

		public override void begin()
		{
			// In enumeration order, the first eAlloy member is kept as a fallback, and the first
			// eAlloy member after the current leader wins. For example, keys 3, 5 (leader) and 8,
			// all eAlloy, give 8; with leader 8 the loop ends and 3 is kept; with no eAlloy
			// members, leaderID becomes 0.
			int originalLeaderID = gameApplication.m_GameDataSystem.leaderID;
			int newLeaderID = 0;
			
			bool found = false;
			foreach (var party in gameApplication.m_GameDataSystem.GetRolesInParty())
			{
				if (newLeaderID == 0 && party.Value.Type == UnitType.eAlloy)
					newLeaderID = party.Key;			//get some place first

				
				if (found && party.Value.Type == UnitType.eAlloy)		
				{
					newLeaderID = party.Key;
					break;
				}
				
				if (party.Key != originalLeaderID)
					continue;
				else
					found = true;
				
			}

			gameApplication.m_GameDataSystem.leaderID = newLeaderID;
			
			GameObject leaderEffect = ResourceManager.Instance.GetEffect("changeleader");
			leaderEffect.transform.position = AvatarTransform.position;
			leaderEffect.transform.rotation = AvatarTransform.rotation;
			
			gameApplication.StartCoroutine(WaitSecondsThenPopState());
		}

		private IEnumerator WaitSecondsThenPopState()
		{
			yield return new WaitForSeconds(0.5f);
			gameApplication.PopState();
		}
	}
