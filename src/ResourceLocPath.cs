/*
 * Builds file and folder paths under Unity's streaming-assets and persistent-data folders. Every
 * path method clears and then writes the shared static FilePath and returns it, so the field holds
 * only the latest result. Problems are logged through Debugger.LogError, but the path is returned
 * either way.
 */
using UnityEngine;
using System.IO;
using UnityDebugger;

public static class ResourceLocPath
{
    /// <summary>
    /// Lower-cases Source and wraps it in slashes, so "Role" gives streamingAssetsPath + "/role/".
    /// A null Source throws at ToLower.
    /// </summary>
    public static string GetDBFFolderPath(string Source)
    {
        FilePath = null;

        string DBFFolderName = null;
        DBFFolderName = Source.ToLower(); 

        FilePath = Application.streamingAssetsPath + @"/" + DBFFolderName+ @"/";

        if (string.IsNullOrEmpty(FilePath))
        {
            Debugger.LogError("No Get Correct Path" + FilePath);
        }

        return FilePath;
    }

    private static string FilePath = null;

    /// <summary>
    /// 设定档案的路径
    /// </summary>
    /// <returns></returns>
    public static string GetSettingsFilePath()
    {
        FilePath = null; 
        FilePath = Path.Combine(Application.persistentDataPath, "settings.ini");
        
        if(string.IsNullOrEmpty(FilePath))
        {
            Debugger.LogError("No Get Correct Path" + FilePath);
        }

        return FilePath; 
    }

    /// <summary>
    /// Quality档案的路径
    /// </summary>
    /// <returns></returns>
    public static string GetQualitySettingsFilePath()
    {
        FilePath = null;
        FilePath = Path.Combine(Application.persistentDataPath, "QualitySettings.ini");

        if (string.IsNullOrEmpty(FilePath))
        {
            Debugger.LogError("No Get Correct Path" + FilePath);
        }

        return FilePath; 
    }

    /// <summary>
    /// ProductInfto档案的路径
    /// </summary>
    /// <returns></returns>
    public static string GetProductInftoFilePath()
    {
        FilePath = null; 
        FilePath = Path.Combine(Application.persistentDataPath, "ProductInfto.ini");

        if (string.IsNullOrEmpty(FilePath))
        {
            Debugger.LogError("No Get Correct Path" + FilePath);
        }

        return FilePath;
    }

    /// <summary>
    /// AssetBundle档名的路径
    /// </summary>
    /// <param name="FileName">传入档名包含副档名</param>
    /// <returns></returns>
    public static string GetAssetBundleCompleteFilePath(string FolderName,string  FileName = null)
    {
        FilePath = null;
		FilePath = Path.Combine(Application.persistentDataPath, FolderName );    
        if (!Directory.Exists(FilePath))
        {
			Debugger.LogError ("No Get Correct Path" + FilePath);
        }

        if (!string.IsNullOrEmpty(FileName))
        {
            FilePath = Path.Combine(FilePath, FileName.ToLower()); 
        }

        return FilePath;
    }

    /// <summary>
    /// Returns the fixed text "assetbundles_Android"; the platform part is set directly rather than
    /// detected.
    /// </summary>
    public static string GetAssetbundlesPath()
    {
        string platform = string.Empty; 
        
        platform = "Android"; 
        return  @"assetbundles_"  +platform;
    }

    /// <summary>
    /// Only joins the persistent-data path with FolderName. Unlike the asset-bundle method, it does
    /// not check that the folder exists.
    /// </summary>
    public static string GetSaveLoadFolderPath(string FolderName)
    { 
        FilePath = null; 
		FilePath = Path.Combine (Application.persistentDataPath, FolderName);

        if (string.IsNullOrEmpty(FilePath)) {
			Debugger.LogError ("No Get Correct Path" + FilePath);
		}

        return FilePath;
    }
}
