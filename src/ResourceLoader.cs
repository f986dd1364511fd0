/*
 * Loads the assets of one category (a folder of Resources). An asset added with AddAssetbundle wins;
 * else each priority path is tried in order as "path/category/name" ("category/name" for an empty
 * path, and when no path gives the asset). With isCache the asset is kept, so the next request gets
 * it without loading. Clear forgets the kept assets and the added ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceLoader
{
    private string m_Category;
    private List<string> m_PriorityLoadPaths = new List<string>();
    private Dictionary<string, Object> m_Assetbundles = new Dictionary<string, Object>();
    private Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();

    public ResourceLoader(string category)
    {
        m_Category = category;
    }

    public void SetPriorityLoadPath(string path)
    {
        m_PriorityLoadPaths.Add(path);
    }

    public void SetPriorityLoadPath(int index, string path)
    {
        m_PriorityLoadPaths[index] = path;
    }

    public void AddAssetbundle(string name, Object asset)
    {
        m_Assetbundles[name] = asset;
    }

    public Object GetResourceObj(string name, bool isCache)
    {
        Object asset;
        if (m_Assetbundles.TryGetValue(name, out asset) || m_Cache.TryGetValue(name, out asset))
            return asset;

        foreach (string path in m_PriorityLoadPaths)
        {
            asset = Resources.Load(string.IsNullOrEmpty(path) ? m_Category + "/" + name : path + "/" + m_Category + "/" + name);
            if (asset != null)
                break;
        }

        if (asset == null)
            asset = Resources.Load(m_Category + "/" + name);

        if (isCache && asset != null)
            m_Cache[name] = asset;

        return asset;
    }

    public void Clear()
    {
        m_Assetbundles.Clear();
        m_Cache.Clear();
    }
}
