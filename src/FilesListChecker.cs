/*
 * Holds the set of paths listed in StreamingAssets' fileslist.txt, so Exist can answer lookups
 * from memory. LoadFile must run as a coroutine and finish before Exist is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FilesListChecker : MonoBehaviour {
	 
	private static FilesListChecker instance;
	private HashSet<string> allFiles;
	
	public static FilesListChecker GetInstance()
	{
		return instance;
	}
	
	void Awake()
	{
		// The first instance to wake becomes the shared one, and later instances do not replace
		// it.
		if(null == instance)
		{
			instance = this;
		}
	}

	public IEnumerator LoadFile()
	{
		string url = Application.streamingAssetsPath + "/" + "fileslist.txt";
		Debug.Log("LoadFile:" + url);
		WWW www = new WWW(url);
		yield return www;
		if(www.isDone)
		{
			allFiles = new HashSet<string>();
			// Splits on any line ending and skips blank lines and duplicates.
			string[] all = www.text.Split(new string[]{"\r\n","\r","\n"},System.StringSplitOptions.None);
			for(int i =0;i<all.Length;i++)
			{
				if(string.IsNullOrEmpty(all[i])) continue;
				if(allFiles.Contains(all[i])) continue;
				allFiles.Add(all[i]);
			}
		}
		Debug.Log("allFiles:" + allFiles.Count);
	}
	
	public bool Exist(string filepath)
	{
		Debug.Log("Exist:" + filepath);
		// Backslashes become slashes, so "a\b" and "a/b" look up the same entry.
		string fixpath = filepath.Replace("\\","/");
		return allFiles.Contains(fixpath);
	}
}
