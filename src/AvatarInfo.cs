/*
 * Describes a built avatar: the names of the parts it was built from (Set* take the part objects),
 * the names of the materials put on each part, and the materials each part brought (kept by part
 * name). replaceMaterial loads the named materials and puts them in place of a part's materials on
 * the avatar's renderers; SetMask adds a mask material to the body or takes it off again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarInfo : MonoBehaviour {
	public string Body = "";
	public string Face = "";
	public string Hair = "";
	public string Parts1 = "";
	public string Parts2 = "";
	public string Parts3 = "";
	public string RParts1 = "";
	public string RParts2 = "";
	public string RParts3 = "";
	public string Fitting = "";
	public string BlessEffect = "";
	
	public string BodyMaterial = "";
	public string FaceMaterial = "";
	public string HairMaterial = "";
	public string Parts1Material = "";
	public string Parts2Material = "";
	public string Parts3Material = "";
	public string RParts1Material = "";
	public string RParts2Material = "";
	public string RParts3Material = "";
	
	/// <summary>
	/// Keyed by part name (an Avatar part key or Avatar.Mask), it holds the material objects now on
	/// the renderers for that part. ReplacePart and SetMask rewrite these lists so that a later
	/// swap finds what is actually in place.
	/// </summary>
	private Dictionary<string, List<Material>> partMaterials = new Dictionary<string, List<Material>>();
	
	static string PartName(GameObject part)
	{
		// A missing part is recorded as an empty name.
		return null == part ? "" : part.name;
	}
	
	public void SetBody(GameObject part)
	{
		Body = PartName(part);
	}

	public void SetFace(GameObject part)
	{
		Face = PartName(part);
	}

	public void SetHair(GameObject part)
	{
		Hair = PartName(part);
	}

	public void SetParts1(GameObject part)
	{
		Parts1 = PartName(part);
	}

	public void SetParts2(GameObject part)
	{
		Parts2 = PartName(part);
	}

	public void SetParts3(GameObject part)
	{
		Parts3 = PartName(part);
	}

	public void SetRParts1(GameObject part)
	{
		RParts1 = PartName(part);
	}

	public void SetRParts2(GameObject part)
	{
		RParts2 = PartName(part);
	}

	public void SetRParts3(GameObject part)
	{
		RParts3 = PartName(part);
	}

	public void SetFitting(GameObject part)
	{
		Fitting = PartName(part);
	}

	public void SetBlessEffect(GameObject part)
	{
		BlessEffect = PartName(part);
	}
	
	public void addPartOfMaterials(string partName, Material[] materials)
	{
		// Adds to what the part already holds: a second call for the same part keeps both sets.
		if(!partMaterials.ContainsKey(partName))
		{
			partMaterials[partName] = new List<Material>();
		}
		partMaterials[partName].AddRange(materials);
	}
	
	/// <summary>
	/// Each *Material field ends up with the requested name, or "" for null, even when the part had
	/// no materials or the material did not load.
	/// </summary>
	public void replaceMaterial(string body, string face, string hair, string parts1, string parts2, string parts3,
		string rparts1, string rparts2, string rparts3)
	{
		BodyMaterial = ReplacePart(Avatar.Body, body);
		FaceMaterial = ReplacePart(Avatar.Face, face);
		HairMaterial = ReplacePart(Avatar.Hair, hair);
		Parts1Material = ReplacePart(Avatar.Parts1, parts1);
		Parts2Material = ReplacePart(Avatar.Parts2, parts2);
		Parts3Material = ReplacePart(Avatar.Parts3, parts3);
		RParts1Material = ReplacePart(Avatar.RParts1, rparts1);
		RParts2Material = ReplacePart(Avatar.RParts2, rparts2);
		RParts3Material = ReplacePart(Avatar.RParts3, rparts3);
	}
	
	string ReplacePart(string partName, string materialName)
	{
		List<Material> materials;
		// An empty name, or a part that brought no materials, leaves the renderers untouched.
		if(string.IsNullOrEmpty(materialName) || !partMaterials.TryGetValue(partName, out materials))
		{
			return materialName ?? "";
		}
		Material newMaterial = ResourceManager.Instance.GetMaterial(materialName, true);
		if(null == newMaterial)
		{
			return materialName;
		}
		// Every material of the part becomes the one new material, and the list stores it, so a
		// part with two materials ends with two slots holding the same material.
		for(int i = 0; i < materials.Count; i++)
		{
			Swap(materials[i], newMaterial);
			materials[i] = newMaterial;
		}
		return materialName;
	}
	
	public void SetMask(Material mask, bool offMask)
	{
		List<Material> masks;
		// Masks put on before are first taken off every renderer and forgotten, so a new mask
		// replaces the old one rather than stacking on it.
		if(partMaterials.TryGetValue(Avatar.Mask, out masks))
		{
			foreach(Material old in masks)
			{
				Swap(old, null);
			}
			masks.Clear();
		}
		if(offMask || null == mask)
		{
			return;
		}
		// The mask is appended as an extra material of the first renderer GetComponentInChildren
		// finds, checking this object before its children.
		Renderer bodyRenderer = GetComponentInChildren<Renderer>();
		if(null == bodyRenderer)
		{
			return;
		}
		List<Material> materials = new List<Material>(bodyRenderer.materials);
		materials.Add(mask);
		bodyRenderer.materials = materials.ToArray();
		addPartOfMaterials(Avatar.Mask, new Material[] { mask });
	}
	
	// Puts newMaterial where oldMaterial is on the avatar's renderers; a null newMaterial takes it off.
	void Swap(Material oldMaterial, Material newMaterial)
	{
		// Includes renderers on inactive children, and each renderer's array is assigned back
		// whether or not it changed.
		foreach(Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			List<Material> materials = new List<Material>(r.materials);
			// Walks backwards so that RemoveAt does not skip the slot after a removed one;
			// matching is by reference, not by name.
			for(int i = materials.Count - 1; i >= 0; i--)
			{
				if(!ReferenceEquals(materials[i], oldMaterial))
				{
					continue;
				}
				if(null == newMaterial)
				{
					materials.RemoveAt(i);
				}
				else
				{
					materials[i] = newMaterial;
				}
			}
			r.materials = materials.ToArray();
		}
	}
}
