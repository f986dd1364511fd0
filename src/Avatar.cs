/*
 * Builds one animated character GameObject from separately stored body, face, hair, part, fitting
 * and effect prefabs that are looked up by name. The GenerateAvatar overloads form a chain: a role
 * ID leads to role and army records, those give asset names and a flag-based effect, the names are
 * loaded into prefabs with default fallbacks, and the prefabs are cloned and merged. After the
 * merge, materials are replaced through the AvatarInfo component, and a blob shadow may be added.
 * In the merge, the skinned meshes of all pieces become one mesh on a copy of the body, with bones
 * rebound by name to that copy's "Bip" hierarchy; fittings and the effect are moved in as
 * children. The Change methods swap one prefab recorded in AvatarInfo, regenerate the whole
 * avatar, copy layer, transform and animation state onto the new object and destroy the old one.
 * Whether the application is playing selects the loader, per-instance or shared materials, and
 * Destroy or DestroyImmediate.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


/// <summary>
/// Avatar
/// </summary>
public class Avatar
{
	/// <summary>
	/// These strings key the material groups registered through AvatarInfo.addPartOfMaterials and
	/// also select a slot in ChangeAvatarPart; that switch has no case for the RParts keys or Mask,
	/// so passing them there leaves AvatarInfo unchanged before regeneration.
	/// </summary>
	public const string Body = "AvatarBody";
	public const string Hair = "AvatarHair";
	public const string Face = "AvatarFace";
	public const string Parts1 = "AvatarParts1";
	public const string Parts2 = "AvatarParts2";
	public const string Parts3 = "AvatarParts3";
	public const string RParts1 = "RAvatarParts1";
	public const string RParts2 = "RAvatarParts2";
	public const string RParts3 = "RAvatarParts3";
	public const string Mask = "AvatarMask";
	public const string Fitting = "AvatarFitting";

	static Dictionary<string, int> wh;



	#region interface
	/// <summary>
	/// Uses the role record's own ArmyID as the army, so this is the same as calling the two-ID
	/// overload with that army; returns null when the role ID has no record.
	/// </summary>
	static public GameObject GenerateAvatar(int roleGUID)
	{
		RoleDBF vData = GameDataDB.RoleDB.GetData(roleGUID);
		if (vData == null)
		{
			return null;
		}

		return GenerateAvatar(roleGUID, vData.ArmyID);
	}

	/// <summary>
	/// Rebuilds an avatar from the part prefabs an existing AvatarInfo recorded, always with
	/// isAvatar false, then reapplies that AvatarInfo's stored material names to the new object's
	/// own AvatarInfo. ChangeAvatarPart relies on this to regenerate after one slot changes.
	/// </summary>
	static public GameObject GenerateAvatar(AvatarInfo info)
	{
		GameObject ViewObj = GenerateAvatar(info.Body, info.Face, info.Hair,
			info.Parts1, info.Parts2, info.Parts3, info.RParts1, info.RParts2, info.RParts3, 
		    info.Fitting,info.BlessEffect,false);

		AvatarInfo aInfo = ViewObj.GetComponent<AvatarInfo>();
		aInfo.replaceMaterial(info.BodyMaterial,
			info.FaceMaterial,
			info.HairMaterial,
			info.Parts1Material,
			info.Parts2Material,
			info.Parts3Material,
			info.RParts1Material,
		    info.RParts2Material,
		    info.RParts3Material);
		return ViewObj;
	}

	/// <summary>
	/// Both records must exist; a missing role or army record makes the result null, and nothing is
	/// loaded.
	/// </summary>
	static public GameObject GenerateAvatar(int roleGUID, int armyGUID)
	{
		RoleDBF vData = GameDataDB.RoleDB.GetData(roleGUID);
		if (vData == null)
		{
			return null;
		}

		ArmyDBF armyData = GameDataDB.ArmyDB.GetData(armyGUID);
		if (armyData == null)
		{
			return null;
		}

		return GenerateAvatar(vData, armyData);
	}
	/// <summary>
	/// Splits the look between two records: the army gives body, Parts1 to Parts3, fitting, the
	/// isAvatar flag and their materials, while the role image gives face, hair and RParts1 to
	/// RParts3 with their materials. The finished object gets a blob shadow unless the role belongs
	/// to the God faction.
	/// </summary>
	static public GameObject GenerateAvatar(RoleDBF role, ArmyDBF army)
	{
		if (role == null || army == null)
		{
			return null;
		}

        // An empty effect name is passed on when neither VIP bit is set, so no effect is requested
        // by name.
        string flagEffect=string.Empty;
        if((role.Flag&(int)RoleFlag.IsBlueVIP)!=0)
        {
            flagEffect = "n001";
        }

        // The year check runs after the blue check, so when Flag has both bits set the effect ends
        // as "n000"; with only the blue bit it stays "n001".
        if((role.Flag & (int)RoleFlag.IsYearVIP)!=0)
        {
            flagEffect = "n000";
        }

		RoleImageDBF roleImage = GameDataDB.RoleImageDB.GetData(role.RoleImage);
		GameObject ViewObj = GenerateAvatar(army.Body, roleImage.Face, roleImage.Hair,
		                                 army.Parts1, army.Parts2, army.Parts3, roleImage.Parts1, roleImage.Parts2, roleImage.Parts3, army.Fitting,
         flagEffect, army.isAvatar);

		string bodyMaterial = army.BodyMaterial;
		string faceMaterial = roleImage.FaceMaterial;
		string hairMaterial = roleImage.HairMaterial;
		string parts1Material = army.Parts1Material;
		string parts2Material = army.Parts2Material;
		string parts3Material = army.Parts3Material;
		string rparts1Material = roleImage.Parts1Material;
		string rparts2Material = roleImage.Parts2Material;
		string rparts3Material = roleImage.Parts3Material;

        // Either VIP bit forces the same face material, overriding the role image's own face
        // material.
        if ((role.Flag & (int)RoleFlag.IsBlueVIP) != 0)
        {
            faceMaterial = "n000_f";
        }
        if ((role.Flag & (int)RoleFlag.IsYearVIP) != 0)
        {
            faceMaterial = "n000_f";
        }

		// Material replacement happens only after generation, because the AvatarInfo that applies
		// it is added to the merged object inside the GameObject overload.
		AvatarInfo aInfo = ViewObj.GetComponent<AvatarInfo>();
		aInfo.replaceMaterial(bodyMaterial,faceMaterial,hairMaterial,parts1Material,parts2Material,parts3Material,rparts1Material,rparts2Material,rparts3Material);

		// SetGameObjectBlobShadow returns the object to use from now on, so ViewObj is reassigned
		// rather than kept.
		if (role.FactionID!=(int)FactionEnum.God) {
						UnitShadow shadow = new UnitShadow ();
						ViewObj = shadow.SetGameObjectBlobShadow (ViewObj,true);
				}
		return ViewObj;
	}

	/// <summary>
	/// Turns asset names into loaded prefabs and passes them to the merging overload. The body
	/// always falls back to "default_b" when it fails to load, because the merge returns null
	/// without a body. Every other slot falls back only when a non-empty name was given. For
	/// example, hair "" leaves hairObj null, so the hair slot is skipped later, while a hair name
	/// that fails to load becomes "default_h". The effect has no fallback, and the fitting falls
	/// back to "default_f", the same name face uses.
	/// </summary>
	static public GameObject GenerateAvatar(string body, string face, string hair,
		string parts1, string parts2, string parts3, string rparts1,string rparts2,string rparts3, string fitting, string effect,
		bool isAvatar)
	{
		GameObject bodyObj;
		GameObject hairObj;
		GameObject faceObj;
		GameObject parts1Obj;
		GameObject parts2Obj;
		GameObject parts3Obj;
        GameObject rparts1Obj;
        GameObject rparts2Obj;
        GameObject rparts3Obj;
		GameObject fittingObj;
		GameObject effectObj;

		// When not playing, assets come from GetPlayerFromResources by folder; in play mode they
		// come from ResourceManager, with the effect taken from its effect store rather than its
		// player store.
		if (!Application.isPlaying)
		{
			 bodyObj = GetPlayerFromResources("Body", body);
			 parts1Obj = GetPlayerFromResources("Parts",parts1);
			 parts2Obj = GetPlayerFromResources("Parts",parts2);
			 parts3Obj = GetPlayerFromResources("Parts",parts3);
             rparts1Obj = GetPlayerFromResources("Parts",rparts1);
             rparts2Obj = GetPlayerFromResources("Parts",rparts2);
             rparts3Obj = GetPlayerFromResources("Parts",rparts3);
			 faceObj = GetPlayerFromResources("Face", face);
			 hairObj = GetPlayerFromResources("Hair", hair);
			 fittingObj = GetPlayerFromResources("Fitting", fitting);
			 effectObj = GetPlayerFromResources("Effect", effect);
		}
		else
		{
			 bodyObj = ResourceManager.Instance.GetPlayer(body, true);
			 parts1Obj = ResourceManager.Instance.GetPlayer(parts1, true);
			 parts2Obj = ResourceManager.Instance.GetPlayer(parts2, true);
			 parts3Obj = ResourceManager.Instance.GetPlayer(parts3, true);
             rparts1Obj = ResourceManager.Instance.GetPlayer(rparts1, true);
             rparts2Obj = ResourceManager.Instance.GetPlayer(rparts2, true);
             rparts3Obj = ResourceManager.Instance.GetPlayer(rparts3, true);
			 faceObj = ResourceManager.Instance.GetPlayer(face, true);
			 hairObj = ResourceManager.Instance.GetPlayer(hair, true);
			 fittingObj = ResourceManager.Instance.GetPlayer(fitting, true);
			 effectObj = ResourceManager.Instance.GetEffect(effect, true);
		}

		if (null == bodyObj)
		{
			if (!Application.isPlaying)
			{
				bodyObj = GetPlayerFromResources("Body", "default_b");
			}
			else
			{
				bodyObj = ResourceManager.Instance.GetPlayer("default_b", true);
			}
		}

		if (null == parts1Obj&&parts1.Length != 0)
		{
			if (!Application.isPlaying)
			{
				parts1Obj = GetPlayerFromResources("Back", "default_p");
			}
			else
			{
				parts1Obj = ResourceManager.Instance.GetPlayer("default_p", true);
			}
		}

		if (null == parts2Obj&&parts2.Length != 0)
		{
			if (!Application.isPlaying)
			{
				parts2Obj = GetPlayerFromResources("Back", "default_p");
			}
			else
			{
				parts2Obj = ResourceManager.Instance.GetPlayer("default_p", true);
			}
		}

		if (null == parts3Obj&&parts3.Length != 0)
		{
			if (!Application.isPlaying)
			{
				parts3Obj = GetPlayerFromResources("Back", "default_p");
			}
			else
			{
				parts3Obj = ResourceManager.Instance.GetPlayer("default_p", true);
			}
		}
        if (null == rparts1Obj && rparts1.Length != 0)
        {
            if (!Application.isPlaying)
            {
                rparts1Obj = GetPlayerFromResources("Back", "default_p");
            }
            else
            {
                rparts1Obj = ResourceManager.Instance.GetPlayer("default_p", true);
            }
        }

        if (null == rparts2Obj && rparts2.Length != 0)
        {
            if (!Application.isPlaying)
            {
                rparts2Obj = GetPlayerFromResources("Back", "default_p");
            }
            else
            {
                rparts2Obj = ResourceManager.Instance.GetPlayer("default_p", true);
            }
        }

        if (null == rparts3Obj && rparts3.Length != 0)
        {
            if (!Application.isPlaying)
            {
                rparts3Obj = GetPlayerFromResources("Back", "default_p");
            }
            else
            {
                rparts3Obj = ResourceManager.Instance.GetPlayer("default_p", true);
            }
        }
		if (null == faceObj&&face.Length != 0)
		{
			if (!Application.isPlaying)
			{
				faceObj = GetPlayerFromResources("Face", "default_f");
			}
			else
			{
				faceObj = ResourceManager.Instance.GetPlayer("default_f", true);
			}
		}

		if (null == hairObj&&hair.Length != 0)
		{
			if (!Application.isPlaying)
			{
				hairObj = GetPlayerFromResources("Hair", "default_h");
			}
			else
			{
				hairObj = ResourceManager.Instance.GetPlayer("default_h", true);
			}
		}

		if (null == fittingObj&&fitting.Length != 0)
		{
			if (!Application.isPlaying)
			{
                fittingObj = GetPlayerFromResources("Fitting", "default_f");
			}
			else
			{
                fittingObj = ResourceManager.Instance.GetPlayer("default_f", true);
			}
		}

		return GenerateAvatar(
			bodyObj, faceObj, hairObj,
			parts1Obj, parts2Obj, parts3Obj, rparts1Obj, rparts2Obj, rparts3Obj, fittingObj, effectObj,
			isAvatar);
	}

	/// <summary>
	/// Merges loaded prefabs into one avatar and returns the merged root, or null without a body.
	/// On the normal path every non-null prefab passed in is destroyed before returning, so callers
	/// must not reuse them. Two clones of the body are made: instanceBodyObj serves only as a mesh
	/// source and is destroyed at the end, while objCombine is the returned root that keeps the
	/// bone hierarchy and receives the combined mesh.
	/// </summary>
	static public GameObject GenerateAvatar(GameObject body, GameObject face, GameObject hair, 
		GameObject parts1, GameObject parts2, GameObject parts3, GameObject rparts1, GameObject rparts2, GameObject rparts3, 
		GameObject fitting, GameObject effect, bool isAvatar)
	{
		if (null == body)
		{
			return null;
		}

		GameObject instanceBodyObj = null;
		GameObject instanceHairObj = null;
		GameObject instanceFaceObj = null;
		GameObject instanceParts1Obj = null;
		GameObject instanceParts2Obj = null;
		GameObject instanceParts3Obj = null;
        GameObject instanceRParts1Obj = null;
        GameObject instanceRParts2Obj = null;
        GameObject instanceRParts3Obj = null;
		GameObject instanceFittingObj = null;
        GameObject instanceEffectObj = null;
		GameObject objCombine = null;
		AvatarInfo info = null;

		if (null!=body)
		{
			// The instance is activated before objCombine is cloned from it, so the returned root
			// starts active even if the prefab was stored inactive.
			instanceBodyObj = UnityEngine.Object.Instantiate(body) as GameObject;
			instanceBodyObj.name = body.name;
			instanceBodyObj.SetActive(true);
			instanceBodyObj.hideFlags = HideFlags.None;

			objCombine = UnityEngine.Object.Instantiate(instanceBodyObj) as GameObject;
			objCombine.name = instanceBodyObj.name;

			// The AvatarInfo lives on the returned root; GenerateAvatar(AvatarInfo),
			// ChangeAvatarPart and ChangeMask later find it there through GetComponent or
			// GetComponentInChildren.
			info = objCombine.AddComponent<AvatarInfo>();
		}

		SkinnedMeshRenderer BodyMeshRenderer = null;

		// Records the source prefabs in the AvatarInfo, so a later part change can rebuild the
		// avatar from all the other slots.
		info.SetBody(body);
		info.SetHair(hair);
		info.SetFace(face);
		info.SetParts1(parts1);
		info.SetParts2(parts2);
		info.SetParts3(parts3);
        info.SetRParts1(rparts1);
        info.SetRParts2(rparts2);
        info.SetRParts3(rparts3);
		info.SetFitting(fitting);
        info.SetBlessEffect(effect);

		// Simple path: when isAvatar is false and the body name starts with "m" or "obj", nothing
		// is merged. The body clone is used as it is, its animation is played, and only the
		// materials of its first SkinnedMeshRenderer, or failing that its first MeshRenderer, are
		// registered under Body. Hair, face, parts, fitting and effect are not instantiated on
		// this path.
		if (!isAvatar && (body.name.StartsWith("m") || body.name.StartsWith("obj")))
		{
			objCombine.animation.Play();
			
			SkinnedMeshRenderer skinnedMeshOfTarget = objCombine.GetComponentInChildren<SkinnedMeshRenderer>();
			if (null != skinnedMeshOfTarget)
			{
				List<Material> bodyMaterials = new List<Material>();
				// In play mode, .materials hands out per-renderer material instances, so later
				// material replacement affects only this avatar; in edit mode, sharedMaterials
				// avoids creating instanced materials on assets.
				if (Application.isPlaying)
				{
					bodyMaterials.AddRange(skinnedMeshOfTarget.materials);
					
				}
				else
				{
					bodyMaterials.AddRange(skinnedMeshOfTarget.sharedMaterials);
					
				}
				
				info.addPartOfMaterials(Avatar.Body, bodyMaterials.ToArray());
			}
			else
			{
				MeshRenderer meshOfTarget = objCombine.GetComponentInChildren<MeshRenderer>();
				if (null != meshOfTarget)
				{
					List<Material> bodyMaterials = new List<Material>();
					if (Application.isPlaying)
					{
						bodyMaterials.AddRange(meshOfTarget.materials);
						
					}
					else
					{
						bodyMaterials.AddRange(meshOfTarget.sharedMaterials);
						
					}

					info.addPartOfMaterials(Avatar.Body, bodyMaterials.ToArray());
				}
			}
		}
		else
		{
			// Each optional piece is cloned only when its prefab was supplied; a null slot leaves
			// its instance null, and the collection steps below skip it.
			if(null!=hair)
			{
				instanceHairObj = UnityEngine.Object.Instantiate(hair) as GameObject;
				instanceHairObj.name = hair.name;
				instanceHairObj.SetActive(true);
				instanceHairObj.hideFlags = HideFlags.None;
			}

			if(null!=face)
			{
				instanceFaceObj = UnityEngine.Object.Instantiate(face) as GameObject;
				instanceFaceObj.name = face.name;
				instanceFaceObj.SetActive(true);
				instanceFaceObj.hideFlags = HideFlags.None;
			}
			
			if(null!=parts1)
			{
				instanceParts1Obj = UnityEngine.Object.Instantiate(parts1) as GameObject;
				instanceParts1Obj.name = parts1.name;
				instanceParts1Obj.SetActive(true);
				instanceParts1Obj.hideFlags = HideFlags.None;
			}
			
			if(null!=parts2)
			{
				instanceParts2Obj = UnityEngine.Object.Instantiate(parts2) as GameObject;
				instanceParts2Obj.name = parts2.name;
				instanceParts2Obj.SetActive(true);
				instanceParts2Obj.hideFlags = HideFlags.None;
			}
			
			if(null!=parts3)
			{
				instanceParts3Obj = UnityEngine.Object.Instantiate(parts3) as GameObject;
				instanceParts3Obj.name = parts3.name;
				instanceParts3Obj.SetActive(true);
				instanceParts3Obj.hideFlags = HideFlags.None;
			}
            if (null != rparts1)
            {
                instanceRParts1Obj = UnityEngine.Object.Instantiate(rparts1) as GameObject;
                instanceRParts1Obj.name = rparts1.name;
                instanceRParts1Obj.SetActive(true);
                instanceRParts1Obj.hideFlags = HideFlags.None;
            }

            if (null != rparts2)
            {
                instanceRParts2Obj = UnityEngine.Object.Instantiate(rparts2) as GameObject;
                instanceRParts2Obj.name = rparts2.name;
                instanceRParts2Obj.SetActive(true);
                instanceRParts2Obj.hideFlags = HideFlags.None;
            }

            if (null != rparts3)
            {
                instanceRParts3Obj = UnityEngine.Object.Instantiate(rparts3) as GameObject;
                instanceRParts3Obj.name = rparts3.name;
                instanceRParts3Obj.SetActive(true);
                instanceRParts3Obj.hideFlags = HideFlags.None;
            }
			if(null!=fitting)
			{
				instanceFittingObj = UnityEngine.Object.Instantiate(fitting) as GameObject;
				instanceFittingObj.name = fitting.name;
				instanceFittingObj.SetActive(true);
				instanceFittingObj.hideFlags = HideFlags.None;
			}
            if (null != effect)
            {
                instanceEffectObj = UnityEngine.Object.Instantiate(effect) as GameObject;
                instanceEffectObj.name = effect.name;
                instanceEffectObj.SetActive(true);
                instanceEffectObj.hideFlags = HideFlags.None;
            }

			// The order of this list fixes the order of submeshes and materials in the combined
			// mesh: body renderers first, then hair, face, Parts1 to Parts3 and RParts1 to
			// RParts3.
			List<SkinnedMeshRenderer> skinnedMeshRendererList = new List<SkinnedMeshRenderer>();

			// The body's renderers are taken from instanceBodyObj, including inactive ones, while
			// the renderers on objCombine are deleted, so the root draws only the combined mesh
			// and not the body a second time.
			SkinnedMeshRenderer[] instanceBodyList = instanceBodyObj.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			SkinnedMeshRenderer[] partOfObjComObj=objCombine.GetComponentsInChildren<SkinnedMeshRenderer>();
			// 用完直接销毁,否则内存会升高.
			if(partOfObjComObj!= null){
				foreach(SkinnedMeshRenderer skinnedMesh in partOfObjComObj){
					if(null != skinnedMesh){
						GameObject.DestroyImmediate(skinnedMesh.gameObject);
					}
				}
			}
			skinnedMeshRendererList.AddRange(instanceBodyList);

			List<Material> instanceBodyMaterials = new List<Material>();
			foreach(SkinnedMeshRenderer item in instanceBodyList)
			{
				if(Application.isPlaying)
				{
					instanceBodyMaterials.AddRange(item.materials);
				}
				else
				{
					instanceBodyMaterials.AddRange(item.sharedMaterials);
				}
			}

			if(0 < instanceBodyMaterials.Count)
			{
				info.addPartOfMaterials(Avatar.Body, instanceBodyMaterials.ToArray());
			}

			// Without at least one skinned renderer in the body there is nothing to merge, and the
			// method returns null at this point.
			if(skinnedMeshRendererList.Count <= 0)
			{
				return null;
			}

			// Bone candidates are the direct children of the root whose names contain "Bip", plus
			// every transform beneath them (GetComponentsInChildren includes the Bip object
			// itself). The parts' bones are matched against this array by name.
			List<GameObject> bipList = new List<GameObject>();
			foreach (Transform child in objCombine.transform)
			{
				if (child.name.Contains("Bip"))
				{
					bipList.Add(child.gameObject);
				}
			}

			List<Transform> boneList = new List<Transform>();
			foreach (GameObject bip in bipList)
			{
				boneList.AddRange(bip.GetComponentsInChildren<Transform>());
			}
			Transform[] instanceAvatarBips = boneList.ToArray();

			// Each part contributes only its first SkinnedMeshRenderer (GetComponentInChildren),
			// and its materials are registered under the key for that slot; a part without one is
			// cloned but adds nothing to the mesh.
			if(null!=instanceHairObj)
			{
				SkinnedMeshRenderer instanceHairList=instanceHairObj.GetComponentInChildren<SkinnedMeshRenderer>();

				if(null!=instanceHairList)
				{
					skinnedMeshRendererList.Add(instanceHairList);

					if(Application.isPlaying)
					{
						info.addPartOfMaterials(Avatar.Hair, instanceHairList.materials);
					}
					else
					{
						info.addPartOfMaterials(Avatar.Hair, instanceHairList.sharedMaterials);
					}
				}
			}

			if(null!=instanceFaceObj)
			{
				SkinnedMeshRenderer instanceFaceList=instanceFaceObj.GetComponentInChildren<SkinnedMeshRenderer>();

				if(null!=instanceFaceList)
				{
					skinnedMeshRendererList.Add(instanceFaceList);

					if(Application.isPlaying)
					{
						info.addPartOfMaterials(Avatar.Face, instanceFaceList.materials);
					}
					else
					{
						info.addPartOfMaterials(Avatar.Face, instanceFaceList.sharedMaterials);
					}
				}
			}

			if(null!=instanceParts1Obj)
			{
				SkinnedMeshRenderer instanceParts1List=instanceParts1Obj.GetComponentInChildren<SkinnedMeshRenderer>();

				if(null!=instanceParts1List)
				{
					skinnedMeshRendererList.Add(instanceParts1List);

					if(Application.isPlaying)
					{
						info.addPartOfMaterials(Avatar.Parts1, instanceParts1List.materials);
					}
					else
					{
						info.addPartOfMaterials(Avatar.Parts1, instanceParts1List.sharedMaterials);
					}
				}
			}

			if(null!=instanceParts2Obj)
			{
				SkinnedMeshRenderer instanceParts2List=instanceParts2Obj.GetComponentInChildren<SkinnedMeshRenderer>();

				if(null!=instanceParts2List)
				{
					skinnedMeshRendererList.Add(instanceParts2List);

					if(Application.isPlaying)
					{
						info.addPartOfMaterials(Avatar.Parts2, instanceParts2List.materials);
					}
					else
					{
						info.addPartOfMaterials(Avatar.Parts2, instanceParts2List.sharedMaterials);
					}
				}
			}

			if(null!=instanceParts3Obj)
			{
				SkinnedMeshRenderer instanceParts3List=instanceParts3Obj.GetComponentInChildren<SkinnedMeshRenderer>();

				if(null!=instanceParts3List)
				{
					skinnedMeshRendererList.Add(instanceParts3List);

					if(Application.isPlaying)
					{
						info.addPartOfMaterials(Avatar.Parts3, instanceParts3List.materials);
					}
					else
					{
						info.addPartOfMaterials(Avatar.Parts3, instanceParts3List.sharedMaterials);
					}
				}
			}
            if (null != instanceRParts1Obj)
            {
                SkinnedMeshRenderer instanceParts1List = instanceRParts1Obj.GetComponentInChildren<SkinnedMeshRenderer>();

                if (null != instanceParts1List)
                {
                    skinnedMeshRendererList.Add(instanceParts1List);

                    if (Application.isPlaying)
                    {
                        info.addPartOfMaterials(Avatar.RParts1, instanceParts1List.materials);
                    }
                    else
                    {
                        info.addPartOfMaterials(Avatar.RParts1, instanceParts1List.sharedMaterials);
                    }
                }
            }

            if (null != instanceRParts2Obj)
            {
                SkinnedMeshRenderer instanceParts2List = instanceRParts2Obj.GetComponentInChildren<SkinnedMeshRenderer>();

                if (null != instanceParts2List)
                {
                    skinnedMeshRendererList.Add(instanceParts2List);

                    if (Application.isPlaying)
                    {
                        info.addPartOfMaterials(Avatar.RParts2, instanceParts2List.materials);
                    }
                    else
                    {
                        info.addPartOfMaterials(Avatar.RParts2, instanceParts2List.sharedMaterials);
                    }
                }
            }

            if (null != instanceRParts3Obj)
            {
                SkinnedMeshRenderer instanceParts3List = instanceRParts3Obj.GetComponentInChildren<SkinnedMeshRenderer>();

                if (null != instanceParts3List)
                {
                    skinnedMeshRendererList.Add(instanceParts3List);

                    if (Application.isPlaying)
                    {
                        info.addPartOfMaterials(Avatar.RParts3, instanceParts3List.materials);
                    }
                    else
                    {
                        info.addPartOfMaterials(Avatar.RParts3, instanceParts3List.sharedMaterials);
                    }
                }
            }
			// The combined mesh goes on a SkinnedMeshRenderer on the root itself, reusing one if
			// the body already has it there.
			BodyMeshRenderer = objCombine.GetComponent<SkinnedMeshRenderer>();
			if(null == BodyMeshRenderer)
			{
				BodyMeshRenderer = objCombine.AddComponent<SkinnedMeshRenderer>();
			}

			List<CombineInstance> combineInstance = new List<CombineInstance>();
			List<Material> combineMaterials = new List<Material>();
			List<Transform> childbones = new List<Transform>();

			// For each renderer, every submesh becomes its own CombineInstance, and the renderer's
			// materials are appended in the same order. For example, a body with 2 submeshes and
			// hair with 1 give combine instances body-0, body-1, hair-0 and materials [b0, b1,
			// h0]; the slots line up as long as each renderer has one material per submesh.
			foreach (SkinnedMeshRenderer item in skinnedMeshRendererList)
			{
				var partOfSkinnedMesh = item;
				
				// In play mode these checks only log an error; they do not skip the renderer, and
				// the loop goes on.
				if(Application.isPlaying)
				{
					if (partOfSkinnedMesh == null)
					{
						Debug.LogError(objCombine.transform.name + " SkinnedMeshRenderer Error!!");
					}

					if (partOfSkinnedMesh.sharedMesh == null)
					{
						Debug.LogError(objCombine.transform.name + " SkinnedMeshRenderer.sharedMesh Error!!");
					}

					if (partOfSkinnedMesh.materials == null)
					{
						Debug.LogError(objCombine.transform.name + " SkinnedMeshRenderer.Materials Error!!");
					}
				}

				for (int sub = 0; sub < partOfSkinnedMesh.sharedMesh.subMeshCount; sub++)
                {
                    CombineInstance ci = new CombineInstance();
					ci.mesh = partOfSkinnedMesh.sharedMesh;
                    ci.subMeshIndex = sub;
                    combineInstance.Add(ci);
                }

				if(Application.isPlaying)
				{
					combineMaterials.AddRange(partOfSkinnedMesh.materials);
				}
				else
				{
					combineMaterials.AddRange(partOfSkinnedMesh.sharedMaterials);
				}

				// Each bone of the part is replaced by the first transform in instanceAvatarBips
				// with the same name, then the search stops; a bone name with no match adds
				// nothing to childbones.
				foreach (Transform bone in partOfSkinnedMesh.bones)
                {
					if (bone == null)
					{
						Debug.LogError(objCombine.transform.name + " bone Error!!");
					}

					foreach (Transform target in instanceAvatarBips)
                    {
						if (target == null)
						{
							Debug.LogError(objCombine.transform.name + " bip Error!!");
						}

                        if (target.name != bone.name)
                        {
                            continue;
                        }
                        else
                        {
                            childbones.Add(target);
                            break;
                        }
                    }
                }
			}

			// CombineMeshes gets mergeSubMeshes false, so each CombineInstance stays a separate
			// submesh matching its material, and useMatrices false, so vertices are copied without
			// applying any transform.
			BodyMeshRenderer.sharedMesh = new Mesh();
			// 合并
			BodyMeshRenderer.sharedMesh.CombineMeshes(combineInstance.ToArray(), false, false);
			// 设置骨骼
			BodyMeshRenderer.bones = childbones.ToArray();
			// 纹理
			BodyMeshRenderer.materials = combineMaterials.ToArray();

			// Fitting children are first copied into a list, because reparenting them while
			// walking by child index would shrink childCount under the loop. Each child is then
			// moved to the root at zero local position and rotation.
			if(null!=instanceFittingObj)
			{
				List<GameObject> fittingChildObjList = new List<GameObject>();

				for(int i = 0; i < instanceFittingObj.transform.childCount; ++i)
				{
					var child = instanceFittingObj.transform.GetChild(i);
					fittingChildObjList.Add(child.gameObject);
				}

				foreach (GameObject fittingChildObj in fittingChildObjList)
                {
					Transform parent = fittingChildObj.transform;
					parent.parent = objCombine.transform;
					parent.localPosition = Vector3.zero;
					parent.localRotation = Quaternion.identity;
                }
			}
            // The effect is first placed under the root with identity rotation, then moved under
            // any transform named "point003" in the root hierarchy captured before it was
            // attached. If several match, the last one wins; if none match, it stays under the
            // root. Its local position is not reset.
            if (null != instanceEffectObj)
            {
                Transform parent = instanceEffectObj.transform;
                Transform[] boneArray=objCombine.GetComponentsInChildren<Transform>();
                parent.parent = objCombine.transform;
                parent.localRotation = Quaternion.identity;
                foreach(var bone in boneArray)
                {
                    if(bone.name=="point003")
                    {
                        parent.parent = bone;
                    }
                }
                
            }
            
		}
		
		

		// The supplied prefabs are destroyed in both modes. In play mode this uses the deferred
		// Destroy; in edit mode it uses DestroyImmediate, because Destroy is not allowed outside
		// play mode.
		if (Application.isPlaying)
		{
			if(null!=body)
			{
				UnityEngine.Object.Destroy(body);
			}

			if(null!=hair)
			{
				UnityEngine.Object.Destroy(hair);
			}
			
			if(null!=face)
			{
				UnityEngine.Object.Destroy(face);
			}
			
			if(null!=parts1)
			{
				UnityEngine.Object.Destroy(parts1);
			}
			
			if(null!=parts2)
			{
				UnityEngine.Object.Destroy(parts2);
			}
			
			if(null!=parts3)
			{
				UnityEngine.Object.Destroy(parts3);
			}
            if (null != rparts1)
            {
                UnityEngine.Object.Destroy(rparts1);
            }

            if (null != rparts2)
            {
                UnityEngine.Object.Destroy(rparts2);
            }

            if (null != rparts3)
            {
                UnityEngine.Object.Destroy(rparts3);
            }
			if(null!=fitting)
			{
				UnityEngine.Object.Destroy(fitting);
			}
            if (null != effect)
            {
                UnityEngine.Object.Destroy(effect);
            }
		}
		else
		{
			if(null!=body)
			{
				UnityEngine.Object.DestroyImmediate(body);
			}
			
			if(null!=hair)
			{
				UnityEngine.Object.DestroyImmediate(hair);
			}
			
			if(null!=face)
			{
				UnityEngine.Object.DestroyImmediate(face);
			}
			
			if(null!=parts1)
			{
				UnityEngine.Object.DestroyImmediate(parts1);
			}
			
			if(null!=parts2)
			{
				UnityEngine.Object.DestroyImmediate(parts2);
			}
			
			if(null!=parts3)
			{
				UnityEngine.Object.DestroyImmediate(parts3);
			}
            if (null != rparts1)
            {
                UnityEngine.Object.DestroyImmediate(rparts1);
            }

            if (null != rparts2)
            {
                UnityEngine.Object.DestroyImmediate(rparts2);
            }

            if (null != rparts3)
            {
                UnityEngine.Object.DestroyImmediate(rparts3);
            }
			if(null!=fitting)
			{
				UnityEngine.Object.DestroyImmediate(fitting);
			}
            if (null != effect)
            {
                UnityEngine.Object.DestroyImmediate(effect);
            }

		}

		// The temporary clones are destroyed immediately in both modes. The fitting instance is
		// already empty because its children were moved onto the root, and the effect instance is
		// absent from this list because it now belongs to the root.
		if(null!=instanceBodyObj)
		{
			UnityEngine.Object.DestroyImmediate(instanceBodyObj);
		}

		if(null!=instanceHairObj)
		{
			UnityEngine.Object.DestroyImmediate(instanceHairObj);
		}
		
		if(null!=instanceFaceObj)
		{
			UnityEngine.Object.DestroyImmediate(instanceFaceObj);
		}
		
		if(null!=instanceParts1Obj)
		{
			UnityEngine.Object.DestroyImmediate(instanceParts1Obj);
		}
		
		if(null!=instanceParts2Obj)
		{
			UnityEngine.Object.DestroyImmediate(instanceParts2Obj);
		}
		
		if(null!=instanceParts3Obj)
		{
			UnityEngine.Object.DestroyImmediate(instanceParts3Obj);
		}
        if (null != instanceRParts1Obj)
        {
            UnityEngine.Object.DestroyImmediate(instanceRParts1Obj);
        }

        if (null != instanceRParts2Obj)
        {
            UnityEngine.Object.DestroyImmediate(instanceRParts2Obj);
        }

        if (null != instanceRParts3Obj)
        {
            UnityEngine.Object.DestroyImmediate(instanceRParts3Obj);
        }
		if(null!=instanceFittingObj)
		{
			UnityEngine.Object.DestroyImmediate(instanceFittingObj);
		}
		// Both paths reach this point, so the root's legacy Animation component is set to play
		// automatically and started whichever branch ran.
		objCombine.animation.playAutomatically = true;
		objCombine.animation.Play();

		// avoid the illegal shadow error of the mesh renderer, especially on the iPhone 5
		//也就是把shadow的 选项去掉，这样最简单
		if(null!=BodyMeshRenderer)
		{
			BodyMeshRenderer.receiveShadows=false;
		}
		return objCombine;
	}

	/// <summary>
	/// Makes a freshly generated avatar take the place of an old one. It copies the layer through
	/// LayerSwitch.changeLayer. It takes updateWhenOffscreen from the old object's first skinned
	/// renderer and applies it to every skinned renderer of the new one. It also copies the parent
	/// and the local position, rotation and scale. If the old animation is playing, each enabled
	/// state is cross-faded on the new object with zero fade time and set to the same time, so the
	/// new avatar continues from the same frame. The source object must still exist when this runs.
	/// </summary>
	static private void SyncData(GameObject sourceObj, GameObject targetObj)
	{
		LayerSwitch.changeLayer(targetObj, sourceObj.layer, true);

		SkinnedMeshRenderer sourceSkinnedMesh = sourceObj.GetComponentInChildren<SkinnedMeshRenderer>();
		bool isUpdateOffScreen = sourceSkinnedMesh.updateWhenOffscreen;
		SkinnedMeshRenderer[] targetSkinnedMeshList = targetObj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer skinnedMesh in targetSkinnedMeshList)
		{
			skinnedMesh.updateWhenOffscreen = isUpdateOffScreen;
		}

		targetObj.transform.parent = sourceObj.transform.parent;
		targetObj.transform.localPosition = sourceObj.transform.localPosition;
		targetObj.transform.localRotation = sourceObj.transform.localRotation;
		targetObj.transform.localScale = sourceObj.transform.localScale;

		Animation sourceAnimation = sourceObj.GetComponentInChildren<Animation>();
		Animation targetAnimation = targetObj.GetComponentInChildren<Animation>();
		if (sourceAnimation.isPlaying)
		{
			List<AnimationState> aniStateList = new List<AnimationState>();
			// The states are first collected into a list, and the copying loop then runs over an
			// array made from that list.
			foreach (AnimationState aniInfo in sourceAnimation)
			{
				aniStateList.Add(aniInfo);
			}

			foreach (AnimationState aniInfo in aniStateList.ToArray())
			{
				if (aniInfo.enabled)
				{
					targetAnimation.CrossFade(aniInfo.name, 0);
					targetAnimation[aniInfo.name].time = aniInfo.time;
				}
			}
		}
	}

	/// <summary>
	/// Loads the new prefab through ResourceManager, stores it in the matching AvatarInfo slot,
	/// regenerates the whole avatar from AvatarInfo and moves the result into the old object's
	/// place. SyncData must run before the old object is destroyed, because it reads that object's
	/// layer, transform and animation. The object destroyed is info.gameObject, which may be a
	/// child of the avatar argument. A partName with no case still causes a full regeneration.
	/// Nothing happens when no AvatarInfo is found.
	/// </summary>
	static public void ChangeAvatarPart(string partName, GameObject avatar, string newPartName)
	{
		AvatarInfo info = avatar.GetComponentInChildren<AvatarInfo>();
		if (null != info)
		{
			GameObject newObj = ResourceManager.Instance.GetPlayer(newPartName, true);
			switch(partName)
			{
			case Avatar.Body:
				info.SetBody(newObj);
				break;
			case Avatar.Face:
				info.SetFace(newObj);
				break;
			case Avatar.Hair:
				info.SetHair(newObj);
				break;
			case Avatar.Parts1:
				info.SetParts1(newObj);
				break;
			case Avatar.Parts2:
				info.SetParts2(newObj);
				break;
			case Avatar.Parts3:
				info.SetParts3(newObj);
				break;
			case Avatar.Fitting:
				info.SetFitting(newObj);
				break;
			}

			GameObject newViewObj = GenerateAvatar(info);            
			SyncData(info.gameObject, newViewObj);
			UnityEngine.Object.Destroy(newObj);
			UnityEngine.Object.Destroy(info.gameObject);
		}
	}
	
	/// <summary>
	/// The same pattern holds for the one-line Change methods below: each only fixes the part key
	/// for ChangeAvatarPart.
	/// </summary>
	static public void ChangeHair(GameObject avatar, string hair)
	{
		ChangeAvatarPart(Hair, avatar, hair);
	}


	/// <summary>
	/// The material is requested before the checks run. An empty mask with offMask false returns
	/// without changing anything, while offMask true always reaches SetMask, even with an empty
	/// mask name.
	/// </summary>
	static public void ChangeMask(GameObject avatar, string mask, bool offMask)
	{
		Material addMaterial = ResourceManager.Instance.GetMaterial(mask, true);
		AvatarInfo info = avatar.GetComponentInChildren<AvatarInfo>();
		
		if (null != info)
		{
			if (string.IsNullOrEmpty(mask) && !offMask)
			{
				return;
			}
			
			info.SetMask(addMaterial, offMask);
		}
	}
	
	static public void ChangeFace(GameObject avatar, string face)
	{
		ChangeAvatarPart(Face, avatar, face);
	}
	
	static public void ChangeParts1(GameObject avatar, string parts1)
	{
		ChangeAvatarPart(Parts1, avatar, parts1);
	}
	
	static public void ChangeParts2(GameObject avatar, string parts2)
	{
		ChangeAvatarPart(Parts2, avatar, parts2);
	}
	
	static public void ChangeParts3(GameObject avatar, string parts3)
	{
		ChangeAvatarPart(Parts3, avatar, parts3);
	}
	
	static public void ChangeFitting(GameObject avatar, string fitting)
	{
		ChangeAvatarPart(Fitting, avatar, fitting);
	}
	#endregion



	#region help tools
	/// <summary>
	/// Moves each child of Source that Target has no direct child of the same name under Target at
	/// zero local position and rotation. It then points the skinned renderers of those moved
	/// children at same-named transforms in Target's hierarchy and destroys Source, using deferred
	/// Destroy in play mode and DestroyImmediate in edit mode. It returns the moved children, or an
	/// empty array when Source is null.
	/// </summary>
	static private GameObject[] MoveChildGameObject(GameObject Source, GameObject Target)
	{
		List<GameObject> childList = new List<GameObject>();

		if (null != Source)
		{
			for (int i = 0; i < Source.transform.childCount; i++)
			{
				Transform child = Source.transform.GetChild(i);
				// Transform.Find with a plain name checks only direct children of Target, so a
				// same-named object deeper in Target does not block the move.
				if(null!=Target.transform.Find(child.name))
				{
					continue;
				}
				childList.Add(child.gameObject);
			}

			foreach (GameObject child in childList)
			{
				Transform parent = child.transform;
				parent.parent = Target.transform;
				parent.localPosition = Vector3.zero;
				parent.localRotation = Quaternion.identity;
			}
			
			Transform[] allChild = Target.GetComponentsInChildren<Transform>();
			// Transform names under Target must be unique, since Dictionary.Add throws
			// ArgumentException on a repeated key.
			Dictionary<string, Transform> childDictionary = new Dictionary<string, Transform>();
			foreach (Transform child in allChild)
			{
				childDictionary.Add(child.name, child);
			}

			foreach (GameObject child in childList)
			{
				SkinnedMeshRenderer[] skinMeshOfChild = child.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach (SkinnedMeshRenderer skinMesh in skinMeshOfChild)
				{					
					//修复rootBone,如painting_01
					if (childDictionary.ContainsKey(skinMesh.rootBone.name)) {
						skinMesh.rootBone = childDictionary[skinMesh.rootBone.name];
						break;
					}
					
					for(int i=0;i<skinMesh.bones.Length;i++)
					{
						if (childDictionary.ContainsKey(skinMesh.bones[i].name))
						{
							skinMesh.bones[i] = childDictionary[skinMesh.bones[i].name];
						}
					}
				}
			}

			if (Application.isPlaying)
			{
				GameObject.Destroy(Source);
			}
			else
			{
				GameObject.DestroyImmediate(Source);
			}
		}

		return childList.ToArray();
	}

	/// <summary>
	/// Adds a component of the original's runtime type to destination and copies every public field
	/// returned by Type.GetFields() with no binding flags; properties and non-public fields are not
	/// copied. The result is the new component cast to T.
	/// </summary>
	static public T CopyComponent<T>(T original, GameObject destination) where T : Component
	{
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		// Copied fields can be restricted with BindingFlags
		System.Reflection.FieldInfo[] fields = type.GetFields();
		foreach (System.Reflection.FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy as T;
	}
	static private GameObject GetPlayerFromResources(string folder, string assetName)
	{
		return null;
	}
	#endregion
}
