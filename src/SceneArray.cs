/*
 * Holds the scenes of a multi-level sequence and swaps between them. Awake hides every scene root
 * and cutscene. SwitchScene hides them all again, loads the chosen level and shows that scene's
 * cutscenes, and Play runs the current scene's cutscenes until all are done. currentIndex, set by
 * SwitchScene, is the only link between the two, so Play must follow a successful SwitchScene.
 * Levels not in the build are loaded from an asset bundle, after which every material's shader is
 * looked up again by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityDebugger;

[System.Serializable]
public class SceneData
{
    public GameObject scene;
    public string sceneName;
    public Material SkyboxMaterial;

    /// <summary>
    /// Sequencers are shown and hidden through their parent objects, not themselves.
    /// </summary>
    public WellFired.USSequencer[] cutscene;
}

public class SceneArray : MonoBehaviour
{
    public SceneData[] scenes;

    /// <summary>
    /// Set only by SwitchScene and read by Play.
    /// </summary>
    int currentIndex = 0;

    void Awake()
    {
        foreach (SceneData data in scenes)
        {
            // Every scene root and cutscene parent starts hidden. SwitchScene later shows only
            // cutscene parents, never a scene root.
            data.scene.SetActive(false);

            foreach (WellFired.USSequencer sequencer in data.cutscene)
            {
                if (null != sequencer.transform.parent)
                {
                    sequencer.transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }

    public IEnumerator SwitchScene(int index, MonoBehaviour mono)
    {
        // An index at or past the end does nothing: no level is loaded and currentIndex keeps its
        // old value.
        if (scenes.Length > index)
        {
            foreach (SceneData data in scenes)
            {
                if (data.scene)
                {
                    data.scene.SetActive(false);
                }
                foreach (WellFired.USSequencer sequencer in data.cutscene)
                {
                    if (null != sequencer.transform.parent)
                    {
                        sequencer.transform.parent.gameObject.SetActive(false);
                    }
                }
            }

            // Runs on the caller's MonoBehaviour, and the cutscenes are shown only after the level
            // has loaded.
            yield return mono.StartCoroutine(LoadLevel(scenes[index].sceneName));

            foreach (WellFired.USSequencer sequencer in scenes[index].cutscene)
            {
                if (null != sequencer.transform.parent)
                {
                    sequencer.transform.parent.gameObject.SetActive(true);
                }
            }

            // A null SkyboxMaterial leaves the scene without a skybox.
            RenderSettings.skybox = scenes[index].SkyboxMaterial;

            currentIndex = index;
        }
    }

    public IEnumerator Play()
    {
        // Only the first sequencer is started, so cutscene must have at least one entry. The loop
        // checks every sequencer once a frame. Sequencers at 4 of 4 and 2 of 6 keep it going; it
        // ends when every RunningTime has reached its Duration.
        SceneData data = scenes[currentIndex];
        data.cutscene[0].Play();
        while (true)
        {
            bool isPlaying = false;
            for (int i = 0; i < data.cutscene.Length; ++i)
            {
                if (data.cutscene[i].Duration > data.cutscene[i].RunningTime)
                {
                    isPlaying = true;
                }
            }

            if (isPlaying == false)
            {
                break;
            }

            yield return null;
        }
    }

    IEnumerator LoadLevel(string levelName)
    {
        // Levels the player can stream load directly. Others come from a bundle named after the
        // level in lower case plus .unity3d, so Town01 becomes town01.unity3d.
        if(Application.CanStreamedLevelBeLoaded(levelName))
        {
            AsyncOperation Async = Application.LoadLevelAsync(levelName);
            yield return Async;
        }
        else
        {
            string FileName = levelName.ToLower() + ".unity3d";
            string path = ResourceLocPath.GetAssetBundleCompleteFilePath("Scene", FileName);

            AssetBundle assetBundle = AssetBundle.CreateFromFile(path);
            if (assetBundle != null)
            {
                AsyncOperation Async = Application.LoadLevelAsync(levelName);
                yield return Async;
            }
            // Unload(false) drops the bundle's own data but keeps the objects already loaded from
            // it, so the level stays intact.
            if (null != assetBundle)
            {
                assetBundle.Unload(false);
            }
        }

        // Runs on both paths, over every active Transform in the loaded scenes.
        ReassignShader(FindObjectsOfType<Transform>());
    }

    void ReassignShader(Transform[] transforms)
    {
        int count = 0;
        foreach (Transform t in transforms)
        {
            if (null == t.renderer)
            {
                continue;
            }
            // sharedMaterials is used, so a new shader changes the material asset for every
            // renderer sharing it. count rises once per material slot, so a shared material can be
            // counted more than once.
            Material[] Materials = t.renderer.sharedMaterials;
            foreach (Material mat in Materials)
            {
                if (null == mat)
                {
                    continue;
                }
                if (null == mat.shader)
                {
                    continue;
                }

                // Reload shader for bundle problem
                Shader FindShader = Shader.Find(mat.shader.name);
                if (null != FindShader)
                {
                    mat.shader = FindShader;
                    count++;
                }
                else
                {
                    // A shader name that Shader.Find cannot resolve is logged, and the material
                    // keeps its current shader.
                    Debugger.Log("Lost shader:" + mat.shader.name);
                }
            }

            
        }

        Debugger.Log("ReassignShader:" + count);
    }
}
