/*
 * Makes objects inside this object's trigger see-through and undoes it when they leave or the
 * component is disabled. On enter it saves each new material's shader and color in allMaterials,
 * swaps in the transparent shader with alpha set to Alpha, and moves colliders on layers 14 to 16
 * to Ignore Raycast, keeping their old layer in CachedCollider. Exit and disable restore from
 * these two maps and drop the entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutoTransparent : MonoBehaviour
{
    private Shader TransparencyShader;
    public float Alpha = 0.1F;
    private HashSet<Renderer> Renderers = new HashSet<Renderer>();
    private Dictionary<Collider, int> CachedCollider = new Dictionary<Collider, int>();
    private Dictionary<Material, MaterialData> allMaterials = new Dictionary<Material, MaterialData>();
	
	private void OnDisable()
	{
		// Copied to an array because restoreMaterial removes from Renderers, and changing a
		// HashSet while enumerating it would throw.
		var renderers = new Renderer[Renderers.Count];
		Renderers.CopyTo(renderers);
		
		restoreMaterial(renderers);

		foreach (var pair in CachedCollider)
		{
			// Skips colliders whose objects were destroyed while cached, since Unity compares
			// destroyed objects equal to null.
			if (null != pair.Key)
				pair.Key.gameObject.layer = pair.Value;
		}
		CachedCollider.Clear();
	}
    private void Awake()
    {
        TransparencyShader = Shader.Find("Transparent/Diffuse");
    }
	
	private void OnTriggerEnter(Collider other)
	{
		var go = other.gameObject;
        // Objects carrying a Tile component are never made transparent.
        if (null != other.GetComponent<Tile>())
        {
            return;
        }

        var renderers = go.GetComponentsInChildren<Renderer>();

		foreach(var r in renderers)
		{
            // Renderers already handled are skipped so a second enter cannot overwrite the saved
            // originals with the transparent values.
            if (Renderers.Contains(r)) continue;
            Renderers.Add(r);

			foreach (var m in r.materials)
            {
                if (allMaterials.ContainsKey(m)) continue;

                // The snapshot is taken before the shader and alpha change, so a restore brings
                // back the original look.
                allMaterials.Add(m, new MaterialData(m));

                m.shader = TransparencyShader;
                var tempColor = m.color;
                tempColor.a = this.Alpha;
                m.color = tempColor;
            }
		}

        var colliders = go.GetComponentsInChildren<Collider>();
		for (int i=0; i<colliders.Length; i++)
		{
			if(!CachedCollider.ContainsKey(colliders[i]))
			{
				int layer = colliders[i].gameObject.layer;
				// Only these three layers are moved, and the old layer is kept so exit can put it
				// back.
				if (layer == 14 || layer == 15 || layer == 16)
				{
					CachedCollider.Add(colliders[i], colliders[i].gameObject.layer);
					colliders[i].gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
				}
			}
		}
	}
	
	private void OnTriggerExit(Collider other)
	{		
		var go = other.gameObject;		
		var renderers = go.GetComponentsInChildren<Renderer>();

        restoreMaterial(renderers);

        var colliders = go.GetComponentsInChildren<Collider>();
		
		for (int i=0; i<colliders.Length; i++)
		{
			if(CachedCollider.ContainsKey(colliders[i]))
			{
				int layer = CachedCollider[colliders[i]];
				colliders[i].gameObject.layer = layer;
				CachedCollider.Remove(colliders[i]);
			}
		}	
	}

    private void restoreMaterial(Renderer[] renderers)
    {
        foreach (var r in renderers)
        {
            if (null == r) continue;

            foreach (var m in r.materials)
            {
                if (!allMaterials.ContainsKey(m)) continue;

                allMaterials[m].SetMaterial(m);
                allMaterials.Remove(m);
            }

            Renderers.Remove(r);
        }
    }

    private class MaterialData
    {
        private Shader shader;
        private Color color;

        public MaterialData(Material source)
        {
            shader = source.shader;
            color = source.color;
        }

        public void SetMaterial(Material target)
        {
            target.shader = shader;
            target.color = color;
        }
    }
}
