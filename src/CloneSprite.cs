/*
 * Leaves a trail of fading copies behind a moving NGUI sprite for Duration seconds after Start.
 * Update spawns a copy each time the source has moved Interval units from the last copy. Each copy
 * keeps only its UISprite and Transform and gets its own atlas copy whose material uses the effect
 * shader. A coroutine per copy ramps the shader's emission colour and brightness from the begin
 * values to the end values over LiveTime, then destroys the copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CloneSprite : MonoBehaviour {
	public UISprite SourceSprite;
	public float LiveTime ;
	public float Interval;
	public float Duration;
	public Color BeginColor;
	public Color EndColor;
	public Shader effect;
	public float BeginBright;
	public float EndBright = 0;
	float CurrentDuration;
	Vector3 StartPosition;
	Vector3 LastPosition;
	List<UISprite> Clones = new List<UISprite>();
	// Use this for initialization
	void Start () {
		StartPosition = SourceSprite.transform.position;
		CurrentDuration = Duration;
		LastPosition = StartPosition;
		num = 0;
	
	}
	int num;
	// Update is called once per frame
	void Update () {
		// Spawning stops once Duration has run out, but copies already spawned keep fading.
		if (CurrentDuration >0){
			CurrentDuration -= Time.deltaTime;
			Vector3 deltaPos = SourceSprite.transform.position-LastPosition;
			// At most one copy is made per frame. After a jump of 3×Interval the copy is placed
			// Interval along the move, and the following frames close the remaining gap one step
			// at a time.
			if(deltaPos.magnitude>=Interval){
				GameObject obj = NGUITools.AddChild(gameObject,SourceSprite.gameObject);
				obj.name = SourceSprite.name+"clone";
				UISprite tempSprite = obj.GetComponent<UISprite>();
				tempSprite.depth = SourceSprite.depth;
				tempSprite.color = Color.white;

				RemoveComponent(obj,typeof(UISprite));
				// The shader and atlas are instantiated per copy, so setting one copy's material
				// leaves the source sprite and the other copies unchanged.
				Material newMat = new Material((Shader)Object.Instantiate(effect));
				newMat.mainTexture = SourceSprite.material.mainTexture;
				tempSprite.atlas = Object.Instantiate(tempSprite.atlas) as UIAtlas;
				tempSprite.atlas.spriteMaterial = newMat;
				obj.transform.position = LastPosition+deltaPos.normalized*Interval;
				obj.transform.localScale = SourceSprite.transform.localScale;
				obj.transform.rotation = SourceSprite.transform.rotation;
				// Making the atlas copy a child of the clone means it is destroyed together with
				// the clone.
				tempSprite.atlas.transform.parent = obj.transform;
				tempSprite.SetDirty();
				LastPosition = obj.transform.position;
				num++;
				StartCoroutine(EffectReduce(tempSprite,newMat,num));
			
			}
		}
	}
	
	void RemoveComponent(GameObject instance,System.Type type){
		Component[] com = instance.GetComponents<Component>();
		foreach(Component co in com){
			if(type==co.GetType()){
				continue;
			}
			if(typeof(Transform)==co.GetType()){
				continue;
			}
			Destroy(co);
		}

	}
	
	/// <summary>
	/// Every live copy, including the new one, drops one depth level. With the source at depth 10,
	/// the first copy goes to 9; a second copy then goes to 9 and the first to 8, so newer copies
	/// draw above older ones.
	/// </summary>
	IEnumerator EffectReduce(UISprite newSprite,Material effectMaterial,int Num){


		float runningTime = 0;
		Clones.Add(newSprite);
		foreach(UISprite sprite in Clones){
			sprite.depth--;
		}
		while(runningTime<LiveTime){
			// This is a linear blend by elapsed fraction, so at half of LiveTime the colour lies
			// midway between BeginColor and EndColor.
			Color finalColor = BeginColor+(EndColor-BeginColor)*runningTime/LiveTime;
			float finalBright = BeginBright+(EndBright-BeginBright)*runningTime/LiveTime;
			// Frames where the sprite has no draw call yet skip the material update.
			if(null!=newSprite.drawCall){
				newSprite.drawCall.baseMaterial.SetFloat("_Emission",finalBright);
				newSprite.drawCall.baseMaterial.SetColor("_EmissionColor",finalColor);
				newSprite.drawCall.dynamicMaterial.SetFloat("_Emission",finalBright);
				newSprite.drawCall.dynamicMaterial.SetColor("_EmissionColor",finalColor);


			}


			runningTime+=Time.deltaTime;
			yield return null;
		}
		Clones.Remove(newSprite);
		Destroy(newSprite.gameObject);
		Destroy(effectMaterial.shader);
		Destroy(effectMaterial);
	}
}
