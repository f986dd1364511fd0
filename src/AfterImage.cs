/*
 * Makes a fading copy of a character's current pose. Each skinned mesh is baked and combined in
 * world space into one mesh on a new object. That object loses alpha every frame and destroys its
 * mesh, its material copy and itself when alpha reaches zero.
 */
using UnityEngine;
using System .Collections;

public class AfterImage : MonoBehaviour {
	private Material m_AfterImageMat = null;
	
	private float m_Alpha = 0.5f;
	
	void Start () {
		m_AfterImageMat = renderer.material;
	}
	
	void Update () {
		// Alpha starts at 0.5 and falls by 0.5 per second, so the image lasts one second.
		m_Alpha -= Time.deltaTime * 0.5f;
		m_AfterImageMat.SetColor("_TintColor",new Color(0, 0, 0, m_Alpha));
		if (m_Alpha <= 0) {
			MeshFilter mf = GetComponent<MeshFilter>();
			Destroy(mf.sharedMesh);
			Destroy(m_AfterImageMat);
			Destroy(gameObject);
		}
	}
	
	public static void CreateAfterImage(GameObject character)
	{
		SkinnedMeshRenderer[] smrs = character.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		CombineInstance[] combine = new CombineInstance[smrs.Length];
		
		for (int i = 0; i < smrs.Length; i++) {
			Mesh mesh = new Mesh();
			mesh.name = "Smrs Mesh";
			smrs[i].BakeMesh(mesh);
			
			combine[i].mesh = mesh;
			
			combine[i].transform = smrs[i].transform.localToWorldMatrix;
		}
		
		GameObject go = new GameObject("AfterImage");
		MeshFilter mf = go.AddComponent<MeshFilter>();
		mf.mesh = new Mesh();
		mf.mesh.CombineMeshes(combine);
		
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		mr.sharedMaterial = ResourceManager.Instance.GetMaterial("AfterImage");
		
		go.AddComponent<AfterImage>();
		
		for (int j = 0; j < combine.Length; j ++) {
			Destroy(combine[j].mesh);
		}
	}
}
