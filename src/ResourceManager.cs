/*
 * Caches game assets by category and hands them out. GameResource wraps one loaded object and
 * records when it was last used and how often it was read. ResourceManager is a lazily created
 * singleton with one ResourceLoader per category. Each Get method asks its loader for an object by
 * name, and for effects, characters, fight objects, act data, textures and materials it returns an
 * Instantiate copy, so callers never change the cached original. Effect, character and
 * fight-object copies can also have every transform moved onto m_Layer. LoadDependence preloads
 * shaders, the font, the configured atlases and the common background GUI. Atlases and the
 * background are kept in static fields, so ReleaseAtlas and ReleaseGUI can register them again
 * after clearing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class GameResource
{
    private UnityEngine.Object m_Resource;
    private DateTime m_LastUseTime;
    private uint m_ReadCount;

    public GameResource()
    {
        m_Resource = null;
        m_LastUseTime = DateTime.MinValue;
        m_ReadCount = 0;
    }

    /// <summary>
    /// Every read stamps the time and bumps the count, which stops at uint.MaxValue instead of
    /// wrapping to 0; a write resets the count to 1, so the store counts as the first use.
    /// </summary>
    public UnityEngine.Object Resource
    {
        get
        {
            m_LastUseTime = DateTime.Now;
            if (m_ReadCount < uint.MaxValue) m_ReadCount++;
            return m_Resource;
        }

        set
        {
            m_LastUseTime = DateTime.Now;
            m_ReadCount = 1;
            m_Resource = value;
        }
    }
}

public class ResourceManager
{
    const string PRIORITY_LOAD_PATH_ORIGINAL = "";      // 원본

    /// <summary>
    /// Created on the first access of Instance, without any locking.
    /// </summary>
    private static ResourceManager instance = null;     // 간편하게 접근

    /// <summary>
    /// Stays 0 until SetLayer is called; AssignLayer applies it only when EnableAssignLayer is
    /// true.
    /// </summary>
    private int m_Layer;
    private ResourceLoader m_ActDataLoader;
    private ResourceLoader m_EffectLoader;
    private ResourceLoader m_GUILoader;
    private ResourceLoader m_AtlasLoader;
    private ResourceLoader m_SoundLoader;
    private ResourceLoader m_MusicLoader;
    private ResourceLoader m_MaterialLoader;
    private ResourceLoader m_CharacterLoader;
    private ResourceLoader m_OSLoader;
    private ResourceLoader m_TextureLoader;
    private ResourceLoader m_FightObjectLoader;

    public bool EnableAssignLayer;

    /// <summary>
    /// Static main assets from LoadDependence; holding them keeps a reference to each loaded asset
    /// for as long as the class is loaded.
    /// </summary>
    static private UnityEngine.Object m_Font;
    static private UnityEngine.Object m_Shaders;
    static private UnityEngine.Object m_Commonbg;

    public bool Dependence = false;

    /// <summary>
    /// Private, so Instance is the only way to get an object; each of the eleven loaders is given
    /// its category name.
    /// </summary>
    private ResourceManager()
    {
        m_ActDataLoader = new ResourceLoader("ActData");
        m_AtlasLoader = new ResourceLoader("Atlas");
        m_CharacterLoader = new ResourceLoader("Character");
        m_EffectLoader = new ResourceLoader("Effect");
        m_FightObjectLoader = new ResourceLoader("Fight");
        m_GUILoader = new ResourceLoader("GUI");
        m_MusicLoader = new ResourceLoader("Music");
        m_MaterialLoader = new ResourceLoader("Material");
        m_OSLoader = new ResourceLoader("OS");
        m_SoundLoader = new ResourceLoader("Sound");
        m_TextureLoader = new ResourceLoader("Texture");

    }

    /// <summary>
    /// Atlases preloaded by LoadDependence, keyed by name; ReleaseAtlas registers them again, so
    /// they survive a cleared atlas loader.
    /// </summary>
    static Dictionary<string, UnityEngine.Object> m_Atlas = new Dictionary<string,UnityEngine.Object>();

    public static ResourceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ResourceManager();
            }

            return instance;
        } // get
    }

    /// <summary>
    /// Gives the same path to all eleven loaders; the overload below also passes an index through.
    /// </summary>
    public void SetAllPriorityLoadPath(string path)
    {
        m_ActDataLoader.SetPriorityLoadPath(path);
        m_AtlasLoader.SetPriorityLoadPath(path);
        m_CharacterLoader.SetPriorityLoadPath(path);
        m_EffectLoader.SetPriorityLoadPath(path);
        m_FightObjectLoader.SetPriorityLoadPath(path);
        m_GUILoader.SetPriorityLoadPath(path);
        m_MusicLoader.SetPriorityLoadPath(path);
        m_MaterialLoader.SetPriorityLoadPath(path);
        m_OSLoader.SetPriorityLoadPath(path); 
        m_SoundLoader.SetPriorityLoadPath(path);
        m_TextureLoader.SetPriorityLoadPath(path);
    }

    public void SetAllPriorityLoadPath(int index, string path)
    {
        m_ActDataLoader.SetPriorityLoadPath(index, path);
        m_AtlasLoader.SetPriorityLoadPath(index, path);
        m_CharacterLoader.SetPriorityLoadPath(index, path);
        m_EffectLoader.SetPriorityLoadPath(index, path);
        m_FightObjectLoader.SetPriorityLoadPath(index, path);
        m_GUILoader.SetPriorityLoadPath(index, path);
        m_MusicLoader.SetPriorityLoadPath(index, path);
        m_MaterialLoader.SetPriorityLoadPath(index, path);
        m_OSLoader.SetPriorityLoadPath(index, path);
        m_SoundLoader.SetPriorityLoadPath(index, path);
        m_TextureLoader.SetPriorityLoadPath(index, path);
    }
    /// <summary>
    /// AssetBundle.CreateFromFile reads each bundle synchronously, and only its mainAsset is kept.
    /// The order is shaders, font, atlases, then background GUI, and nothing here ever unloads
    /// these bundles.
    /// </summary>
    public void LoadDependence()
    {
        //-- load shader mainasset
        string filePath = ResourceLocPath.GetAssetBundleCompleteFilePath("Shader", "Shaders.unity3d");

        if (File.Exists(filePath) == false)
        {
            Debug.Log("not found " + filePath);
        }

        AssetBundle outBundle = AssetBundle.CreateFromFile(filePath);

        if (outBundle != null)
        {
            m_Shaders = outBundle.mainAsset;
        }

        //-- load main font
        filePath = ResourceLocPath.GetAssetBundleCompleteFilePath("Font", "Font.unity3d");
        outBundle = AssetBundle.CreateFromFile(filePath);
        if (outBundle != null)
        {
            m_Font = outBundle.mainAsset;
        }

        //-- load Atlas

        StringBuilder sbfilePath = new StringBuilder();
        {
            // The names come from EOA4Application.instance.m_PreLoadAtlasName; a missing bundle,
            // an asset that is null or a name that is already cached is skipped, so each atlas is
            // registered once.
            foreach (string atlasName in EOA4Application.instance.m_PreLoadAtlasName)
            {
                // The StringBuilder is reused, so it is emptied before each path is built.
                sbfilePath.Remove(0, sbfilePath.Length);
                sbfilePath.Append(ResourceLocPath.GetAssetBundleCompleteFilePath("Atlas", atlasName + ".unity3d"));

                outBundle = AssetBundle.CreateFromFile(sbfilePath.ToString());
                if (outBundle != null)
                {
                    UnityEngine.Object assetPrefab = outBundle.mainAsset;
                    if (assetPrefab != null && m_Atlas.ContainsKey(atlasName) == false)
                    {
                        m_Atlas.Add(atlasName, assetPrefab);

                        m_AtlasLoader.AddAssetbundle(atlasName, assetPrefab);

                    }
                }

            }
        }
        //--load Background GUI
        filePath = ResourceLocPath.GetAssetBundleCompleteFilePath("GUI", "CommonBackgroundGUI.unity3d");

        outBundle = AssetBundle.CreateFromFile(filePath);

        // The background is stored and registered only when its bundle loads; otherwise ReleaseGUI
        // has nothing to add back.
        if (null != outBundle)
        {
            m_Commonbg = outBundle.mainAsset;

            m_GUILoader.AddAssetbundle("CommonBackgroundGUI", m_Commonbg);

        }

    }

    /// <summary>
    /// Returns null when the loader has nothing under this name; otherwise it returns a fresh copy
    /// with its layer applied, and isCache is passed to the loader.
    /// </summary>
    public GameObject GetEffect(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_EffectLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }
        return AssignLayer(CloneObj(loadingObject) as GameObject);
    }

    public ActData GetActData(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_ActDataLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }

        return CloneObj(loadingObject) as ActData;
    }

    /// <summary>
    /// Audio clips are returned without cloning, so every caller shares the cached clip.
    /// </summary>
    public AudioClip GetOS(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_OSLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }

        return loadingObject as AudioClip;
    }

    public AudioClip GetSound(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_SoundLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }

        return loadingObject as AudioClip;
    }

    public AudioClip GetMusic(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_MusicLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }

        return loadingObject as AudioClip;
    }

    /// <summary>
    /// Returned as the cached object itself, without cloning or layer assignment.
    /// </summary>
    public GameObject GetGUI(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_GUILoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }

        return loadingObject as GameObject;
    }

    /// <summary>
    /// The cached object must be a GameObject carrying a UIAtlas; the component of that shared
    /// object is returned, not a copy.
    /// </summary>
    public UIAtlas GetAtlas(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_AtlasLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }
        UIAtlas atlas = (loadingObject as GameObject).GetComponent<UIAtlas>();
        return atlas;
    }

    public GameObject GetPlayer(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_CharacterLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }
        return AssignLayer(CloneObj(loadingObject) as GameObject);
    }

    public Texture GetTexture(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_TextureLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }

        return CloneObj(loadingObject) as Texture;
    }

    public GameObject GetFightObject(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_FightObjectLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { return null; }
        return AssignLayer(CloneObj(loadingObject) as GameObject);
    }

    /********** Material Get Functions ***********/

    public Material GetMaterial(string name, bool isCache = true)
    {
        UnityEngine.Object loadingObject = m_MaterialLoader.GetResourceObj(name, isCache);
        if (loadingObject == null) { Debug.Log("no material"); return null; }
        return CloneObj(loadingObject) as Material;
    }

    //---------------------------------------------------------------------------
    //! Object를 Cloning
    //---------------------------------------------------------------------------
    UnityEngine.Object CloneObj(UnityEngine.Object sourceObj)
    {
        UnityEngine.Object cloneObj = UnityEngine.Object.Instantiate(sourceObj);

        cloneObj.name = sourceObj.name;

        return cloneObj;
    }

    /// <summary>
    /// Unlike ReleaseAtlas and ReleaseGUI, this does not register the preloaded atlases or the
    /// background again.
    /// </summary>
    public void ReleaseAll()
    {
        m_ActDataLoader.Clear();
        m_EffectLoader.Clear();
        m_GUILoader.Clear();
        m_AtlasLoader.Clear();
        m_SoundLoader.Clear();
        m_MusicLoader.Clear();
        m_MaterialLoader.Clear();
        m_CharacterLoader.Clear();
        m_OSLoader.Clear();
        m_TextureLoader.Clear();
        m_FightObjectLoader.Clear();
    }

    public void ReleaseActData()
    {
        m_ActDataLoader.Clear();
    }

    public void ReleasePlayer()
    {
        m_CharacterLoader.Clear();
    }

    public void ReleaseFight()
    {
        m_FightObjectLoader.Clear();
    }

    public void SetLayer(int layer)
    {
        m_Layer = layer;    
    }
    
    /// <summary>
    /// Sets the layer on the root and on the descendants that GetComponentsInChildren returns,
    /// which by default leaves out those on inactive GameObjects.
    /// </summary>
    GameObject AssignLayer(GameObject gameObject)
    {
        if (EnableAssignLayer)
        {
            Transform[] childs = gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform child in childs)
            {
                child.gameObject.layer = m_Layer;
            }
        }

        return gameObject;
    }

    /// <summary>
    /// After clearing, every atlas in m_Atlas is registered again, so only atlases that were loaded
    /// on demand are dropped.
    /// </summary>
    public void ReleaseAtlas()
    {
        m_AtlasLoader.Clear();
        foreach (KeyValuePair<string, UnityEngine.Object> atlasObject in m_Atlas)
        {
            m_AtlasLoader.AddAssetbundle(atlasObject.Key, atlasObject.Value);
        }
    }

    /// <summary>
    /// Clears the GUI cache but keeps the common background when it was preloaded.
    /// </summary>
    public void ReleaseGUI()
    {
        m_GUILoader.Clear();

        if (null != m_Commonbg)
        {
            m_GUILoader.AddAssetbundle("CommonBackgroundGUI", m_Commonbg);
        }
    }

    /// <summary>
    /// This and the Release methods below clear one category each and register nothing again.
    /// </summary>
    public void ReleaseMusic()
    {
        m_MusicLoader.Clear();
    }

    public void ReleaseOS()
    {
        m_OSLoader.Clear();
    }

    public void ReleaseSound()
    {
        m_SoundLoader.Clear();
    }

    public void ReleaseEffect()
    {
        m_EffectLoader.Clear();
    }

    public void ReleaseMaterial()
    {
        m_MaterialLoader.Clear();
    }

    public void ReleaseTexture()
    {
        m_TextureLoader.Clear();
    }
}
