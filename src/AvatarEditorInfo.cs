/*
 * Placed on an object of a cutscene: Rebuild builds the avatar of role RoleID in army ArmyID and
 * sets it under this object, in place of the avatar it built before.
 */
using UnityEngine;

public class AvatarEditorInfo : MonoBehaviour {
	public int RoleID;
	public int ArmyID;
	
	private GameObject avatar;
	
	public void Rebuild()
	{
		if(null != avatar)
		{
			Destroy(avatar);
		}
		avatar = Avatar.GenerateAvatar(RoleID, ArmyID);
		if(null == avatar)
		{
			return;
		}
		avatar.transform.parent = transform;
		avatar.transform.localPosition = Vector3.zero;
		avatar.transform.localRotation = Quaternion.identity;
	}
}
