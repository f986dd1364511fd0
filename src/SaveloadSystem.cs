/*
 * Saves and loads game slots and a separate system file, and manages album screenshots on disk.
 * Initialize must run first: it resolves the folders, caches the game-data and quest systems, and
 * creates missing directories. Save writes a header, then game data, quest and stage state, in
 * that order, to a compressed stream. Load reads the system file and the header, then decompresses
 * and reads the same three parts in the same order, so the two orders must match. Each save or
 * load also copies a shared backup save to or from a per-slot _World file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

public class SaveloadSystem
{
    public SaveloadSystem()
    {
    }

    private GameDataSystem m_GameDataSystem;
    private QuestSystem m_QuestSystem;
    /// <summary>
    /// Folder paths are filled by Initialize and stay empty until then.
    /// </summary>
    public string m_ScreenShotPath = string.Empty;
    public string m_RootSavePath = string.Empty;
    public string m_GameSavePath = string.Empty;
    public string m_AutoSavePath = string.Empty;

    public bool m_AutoSave {get;set;}
    public bool m_Loading {get;set;}

    int m_AutoSaveOldSlot = 0;
    /// <summary>
    /// Holds the version from the last loaded header and is passed to each system's Load.
    /// </summary>
    public string m_Version = string.Empty;

    public void Initialize()
    {
        m_ScreenShotPath = ResourceLocPath.GetSaveLoadFolderPath("ScreenShot") + "/";
        m_RootSavePath = ResourceLocPath.GetSaveLoadFolderPath("Save");
        m_GameSavePath = ResourceLocPath.GetSaveLoadFolderPath("Save/Game");
        m_AutoSavePath = ResourceLocPath.GetSaveLoadFolderPath("Save/Auto");
        m_GameDataSystem = EOA4Application.instance.m_GameDataSystem;
        m_QuestSystem = EOA4Application.instance.m_QuestSystem;

        m_AutoSave = true;
        m_Loading = false;

        CheckSaveDirectory();
    }

    public SaveHeader GenerateSaveHeaderData()
    {
        SaveHeader l_SaveHeader = new SaveHeader();

        // Only year, month and day go into the header.
        DateTime l_DateTime = new DateTime();
        l_DateTime = System.DateTime.Now;
        l_SaveHeader.m_SaveTime.m_Year = l_DateTime.Year;
        l_SaveHeader.m_SaveTime.m_Month = l_DateTime.Month;
        l_SaveHeader.m_SaveTime.m_Day = l_DateTime.Day;
        // Every save writes this fixed version, which Load later hands to each system's Load as
        // m_Version.
        l_SaveHeader.m_GameVersion = "00002";
        l_SaveHeader.m_Chapter = m_GameDataSystem.Chapter;
        l_SaveHeader.m_ChapterPart = m_GameDataSystem.ChapterPart;
        l_SaveHeader.m_PlayTimes = m_GameDataSystem.PlayTimes;
        l_SaveHeader.m_ZoneGUID = m_GameDataSystem.nowNodeID;
        l_SaveHeader.m_QuestGUID = m_QuestSystem.GetCurrentMainStoryQuestGUID();
        l_SaveHeader.m_RoundID = m_GameDataSystem.RoundID;
        l_SaveHeader.m_StageID = m_GameDataSystem.stageID;

        return l_SaveHeader;
    }

    public void SetLoadHeaderData(SaveHeader saveHeader)
    {
    }

    public void Save(string name)
    {
        // With no roles there is nothing to save, so no slot file, system data or backup copy is
        // written.
        if (EOA4Application.instance.m_GameDataSystem.roleList.Count == 0)
            return;

        try
        {
            // The header goes first. LoadHeader reads just this header in Normal format, while
            // Load reads it and then calls Decompress before the system data.
            using (var stream = GameFileStream.Create(name, GameFileFormat.Compress))
            {
                SaveHeader saveHeader = GenerateSaveHeaderData();

                stream.WriteHeader(saveHeader);

                EOA4Application.instance.m_GameDataSystem.Save(stream, saveHeader.m_GameVersion);
                EOA4Application.instance.m_QuestSystem.Save(stream, saveHeader.m_GameVersion);
                EOA4Application.instance.m_StageSystem.Save(stream, saveHeader.m_GameVersion);
            }
        }
        catch (Exception e)
        {
            // On failure the error is logged and the method returns before system.dat or the
            // backup copy are touched.
            UnityEngine.Debug.LogError("建立存檔失敗!!_" + name);
            UnityEngine.Debug.LogError(e.Message);
            return;
        }

        SaveSystemData();
        CreateBackup(name);       
    }

    public void Load(string name)
    {
        SaveHeader saveHeader = new SaveHeader();

        // System-wide data is loaded before the slot file is opened. A missing system.dat is
        // skipped.
        LoadSystemData();

        using (var stream = GameFileStream.Open(name, GameFileFormat.Compress))
        {
            object temp = saveHeader;
            stream.ReadHeaderData(out temp);
            saveHeader = temp as SaveHeader;
            SetLoadHeaderData(saveHeader);

            m_Version = saveHeader.m_GameVersion;

            // Must come after the header read, matching the layout Save produced.
            stream.Decompress();

            EOA4Application.instance.m_GameDataSystem.Load(stream, m_Version);
            EOA4Application.instance.m_QuestSystem.Load(stream, m_Version);
            EOA4Application.instance.m_StageSystem.Load(stream, m_Version);
        }

        // Copies the slot's _World file over the backup save, if one exists, before the game
        // restarts from the loaded data.
        RestoreBackup(name);
        EOA4Application.instance.StartNewGameByLoad();
    }

    public void ReLoadDataByLoading()
    {
    }

    /// <summary>
    /// Reads only the header of a slot file, opened in Normal format, and leaves game state
    /// untouched.
    /// </summary>
    public SaveHeader LoadHeader(string name)
    {
        SaveHeader saveHeader = new SaveHeader();

        using (var stream = GameFileStream.Open(name, GameFileFormat.Normal))
        {
            object temp = saveHeader;
            stream.ReadHeaderData(out temp);
            saveHeader = temp as SaveHeader;
        }


        return saveHeader;
    }

    public void CheckSaveDirectory()
    {
        if (!Directory.Exists(m_ScreenShotPath))
        {
            Directory.CreateDirectory(m_ScreenShotPath);
        }
        if (!Directory.Exists(m_RootSavePath))
        {
            Directory.CreateDirectory(m_RootSavePath);
        }
        if (!Directory.Exists(m_GameSavePath))
        {
            Directory.CreateDirectory(m_GameSavePath);
        }
        if (!Directory.Exists(m_AutoSavePath))
        {
            Directory.CreateDirectory(m_AutoSavePath);
        }
    }

    public string GetAutoSaveFileName()
    {
        return Path.Combine(m_AutoSavePath, "AutoSave.SAV");
    }

    public string GetBackupSaveFileName()
    {
        return Path.Combine(m_AutoSavePath, "BackupSave.SAV");
    }

    public string GetSaveFileName(int index)
    {
        // Indices are zero-based but names are one-based and zero-padded: index 0 gives S001.SAV
        // and index 11 gives S012.SAV.
        string indexString = string.Format("S{0:000}", index + 1);
        return Path.Combine(m_GameSavePath, indexString + ".SAV");
    }

    /// <summary>
    /// Returns the index of the most recently written slot among indices 0 to 120, or 0 when none
    /// exist. A slot replaces the pick only when it is strictly newer, so ties keep the lower
    /// index. Example: if S003 was written last, the result is 2.
    /// </summary>
    public int GetSaveNewSlot()
    {
        SaveTime saveTime = new SaveTime();
        DateTime saveDateTime = new DateTime();
        saveDateTime = new DateTime();
        DateTime fileDateTime = new DateTime();

        int saveNewSlot = 0;
        string fileName;
        for (int index = 0; index <= 120; index++)
        {
            fileName = GetSaveFileName(index);
            if (!File.Exists(fileName))
                continue;

            fileDateTime = File.GetLastWriteTime(fileName);

            if (index == 0)
            {
                saveNewSlot = 0;
                saveDateTime = fileDateTime;
            }
            else
            {
                var check = false;
                if (fileDateTime > saveDateTime)
                    check = true;

                if (check)
                {
                    saveNewSlot = index;
                    saveDateTime = fileDateTime;
                }
            }
        }

		return saveNewSlot;
    }

    public SystemSaveHeader GenerateSystemSaveHeader()
    {
        SystemSaveHeader systemSaveHeader = new SystemSaveHeader();
        return systemSaveHeader;
    }

    public void LoadSystemSaveHeaderData(SystemSaveHeader systemSaveHeader)
    {
    }

    /// <summary>
    /// Reads the whole file into a buffer and lets Texture2D.LoadImage decode it into the given
    /// texture.
    /// </summary>
    public void LoadScreenShot(string name, Texture2D texture)
    {
        FileStream l_File = new FileStream(name, FileMode.Open, FileAccess.Read);
        if (null != l_File)
        {
            byte[] l_Buffer = new byte[l_File.Length];
            l_File.Read(l_Buffer, 0, (int)l_File.Length);
            texture.LoadImage(l_Buffer);
            l_File.Dispose();
        }
    }

    public IEnumerator SaveAlbumScreenShot()
    {
        // Builds the file name from the current time: year, then two-digit month, day, hour,
        // minute and second, and three-digit milliseconds.
        string l_Name = DateTime.Now.Year.ToString();
        l_Name += DateTime.Now.Month.ToString("00");
        l_Name += DateTime.Now.Day.ToString("00");
        l_Name += DateTime.Now.Hour.ToString("00");
        l_Name += DateTime.Now.Minute.ToString("00");
        l_Name += DateTime.Now.Second.ToString("00");
        l_Name += DateTime.Now.Millisecond.ToString("000");

        string l_Path = string.Format(m_ScreenShotPath + "eoa4" + l_Name + ".png");
        string l_SmallPath = string.Format(m_ScreenShotPath + "eoa4" + l_Name + "_s.png");
        yield return EOA4Application.instance.StartCoroutine(SaveFullAlbumScreenShot(l_Path, l_SmallPath));

        l_Path = string.Format(m_ScreenShotPath + "eoa4" + l_Name + ".");
        yield return null;
    }

    public IEnumerator SaveFullAlbumScreenShot(string filename, string smallFilename)
    {
        // Waits for the capture coroutine to finish, then writes both image files and clears the
        // captured shot.
        yield return EOA4Application.instance.StartCoroutine(EOA4Application.instance.BeginScreenShot(false));
        EOA4Application.instance.SaveScreenShot(filename, smallFilename);
        EOA4Application.instance.ClearScreenShot();
    }

    public IEnumerator SaveSmallAlbumScreenShot(string filename)
    {
        yield return EOA4Application.instance.StartCoroutine(EOA4Application.instance.BeginScreenShot(true));
        EOA4Application.instance.SaveScreenShot(filename);
        EOA4Application.instance.ClearScreenShot();
    }

    /// <summary>
    /// Expects a path without extension, as returned by GetAlbumScreenShotFileList, and appends
    /// .png.
    /// </summary>
    public void LoadAlbumScreenShot(string name, Texture2D texture)
    {
        string l_File_Name = name + ".png";
        FileStream l_File = new FileStream(l_File_Name, FileMode.Open, FileAccess.Read);
        if (null != l_File)
        {
            byte[] l_Buffer = new byte[l_File.Length];
            l_File.Read(l_Buffer, 0, (int)l_File.Length);
            texture.LoadImage(l_Buffer);
            l_File.Dispose();
        }
    }

    public string LoadAlbumScreenShotText(string name)
    {
        // Only the first line of the caption file is returned.
        string l_File_Name = name + ".txt";
        string l_Text = string.Empty;

        StreamReader l_File = File.OpenText(l_File_Name);
        if (null != l_File)
        {
            l_Text = l_File.ReadLine();
            l_File.Close();
        }

        return l_Text;
    }

    public void SaveAlbumScreenShotText(string name, string text)
    {
        string l_File_Name = name + ".txt";

        StreamWriter l_File = File.CreateText(l_File_Name);
        if (null != l_File)
        {
            l_File.Write(text);
            l_File.Flush();
            l_File.Close();
        }
    }

    public List<string> GetAlbumScreenShotFileList()
    {
        List<string> l_FileList = new List<string>();

        string[] files = Directory.GetFiles(m_ScreenShotPath);
        foreach (var file in files)
        {
            // Skips small images (_s.png) and any path without png, so each album entry is listed
            // once, by its full image.
            if (!file.Contains("png") || file.Contains("_s.png"))
                continue;

            // ChangeExtension with an empty extension leaves a trailing dot, which the next line
            // removes. For example, shot.png becomes shot.
            string l_Name = Path.ChangeExtension(file, string.Empty);
            l_Name = l_Name.Remove(l_Name.Length - 1, 1);
            l_FileList.Add(l_Name);
        }
        return l_FileList;
    }

    /// <summary>
    /// Deletes the full image, caption and small image. File.Delete does not throw when a file is
    /// absent.
    /// </summary>
    public void DelAlbumScreenShot(string filename)
    {
        string l_File = filename + ".png";
        File.Delete(l_File);
        l_File = filename + ".txt";
        File.Delete(l_File);
        l_File = filename + "_s.png";
        File.Delete(l_File);
    }

    public void SaveSystemData()
    {
        // system.dat holds data outside any slot: guide state, help state and the application's
        // global data. LoadSystemData reads them back in the same order.
        string l_Path = Path.Combine(m_RootSavePath, "system.dat");

        using (var l_Stream = GameFileStream.Create(l_Path, GameFileFormat.Compress))
        {
            SystemSaveHeader systemSaveHeader = GenerateSystemSaveHeader();
            l_Stream.WriteSystemHeader(systemSaveHeader);

            EOA4Application.instance.m_AngelGuideSystem.Save(l_Stream);
            EOA4Application.instance.m_HelpSystem.Save(l_Stream);
            EOA4Application.instance.GlobalSave(l_Stream);
        }
    }
    public void LoadSystemData()
    {
        string l_Path = Path.Combine(m_RootSavePath, "system.dat");

        // Without a system file, nothing is loaded and the current in-memory state is kept.
        if (!File.Exists(l_Path))
        {
            return;
        }

        SystemSaveHeader systemSaveHeader = new SystemSaveHeader();

        using (var stream = GameFileStream.Open(l_Path, GameFileFormat.Compress))
        {
            object temp = systemSaveHeader;
            stream.ReadHeaderData(out temp);
            systemSaveHeader = temp as SystemSaveHeader;

            LoadSystemSaveHeaderData(systemSaveHeader);

            stream.Decompress();

            EOA4Application.instance.m_AngelGuideSystem.Load(stream);
            EOA4Application.instance.m_HelpSystem.Load(stream);
            EOA4Application.instance.GlobalLoad(stream);
        }
    }

    /// <summary>
    /// Copies the shared backup save next to the slot as name_World.SAV, overwriting any older
    /// copy, so S002.SAV gets S002_World.SAV. Skipped when the slot is the backup file itself.
    /// </summary>
    private void CreateBackup(string name)
    {
        string l_BackupName = GetBackupSaveFileName();
        if (l_BackupName == name)
            return;

        if (File.Exists(l_BackupName))
        {
            string l_WorldName = name.Insert(name.IndexOf(".SAV"), "_World");
            File.Copy(l_BackupName, l_WorldName, true);
        }
    }

    /// <summary>
    /// The reverse of CreateBackup: the slot's _World copy, if present, overwrites the shared
    /// backup save.
    /// </summary>
    private void RestoreBackup(string name)
    {
        string l_BackupName = GetBackupSaveFileName();
        if (l_BackupName == name)
            return;

        string l_WorldName = name.Insert(name.IndexOf(".SAV"), "_World");
        if (File.Exists(l_WorldName))
        {
            File.Copy(l_WorldName, l_BackupName, true);
        }
    }
}
