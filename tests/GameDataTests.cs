/*
 * Points the streaming-assets path at a folder through the UNITY_STREAMING_ASSETS_PATH variable,
 * loads with GameDataDB.Initialize and LoadDBF, and compares table sizes and lookups with the
 * files. Each test object gets its own random temp folder, and Write creates files in it as
 * needed. The constructor sets the JSON converter before any load. Dispose puts the shipped path
 * back, releases the tables and deletes the folder, so the next test starts with nothing loaded.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The plain-file table loader (GameDataDB.LoadDBF) and the lookups on its tables, on the shipped
// tables and on small folders of its own under a streaming-assets folder that the test points to.
public class GameDataTests : IDisposable
{
    /// <summary>
    /// Only a name at first; the folder is created by the first Write.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    /// <summary>
    /// Read when the object is built, before any test changes the variable, so Dispose can restore
    /// it.
    /// </summary>
    readonly string shipped = Application.streamingAssetsPath;

    public GameDataTests()
    {
        GameDataDB.SetConverter(new GameScriptPlugin.EOAJsonConverter());
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", shipped);
        GameDataDB.ReleaseDBF();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    void Write(string path, string text)
    {
        path = Path.Combine(folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    static void Load(string streamingAssets)
    {
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", streamingAssets);
        GameDataDB.Initialize("DBF", "en_us/DBF");
        GameDataDB.LoadDBF();
    }

    /// <summary>
    /// Counts the non-blank lines, which are the rows the loaded table is expected to hold.
    /// </summary>
    static int Rows(string file) { return File.ReadAllLines(file).Count(line => line.Trim().Length > 0); }

    [Fact]
    public void TheShippedTablesLoadWithEveryRowParsed()
    {
        Load(shipped);
        string dbf = Path.Combine(shipped, "dbf");
        Assert.True(GameDataDB.IsDBFLoadFinish);
        Assert.Equal(Rows(Path.Combine(shipped, "en_us/dbf/StringTable.dbf")), GameDataDB.StringTableDB.GetDataSize());
        Assert.Equal(Rows(Path.Combine(dbf, "Role.dbf")), GameDataDB.RoleDB.GetDataSize());
        Assert.Equal(Rows(Path.Combine(dbf, "Army.dbf")), GameDataDB.ArmyDB.GetDataSize());
        Assert.Equal(Rows(Path.Combine(dbf, "Skill.dbf")), GameDataDB.SkillDB.GetDataSize());
        Assert.Equal(Rows(Path.Combine(dbf, "story.dbf")), GameDataDB.StoryDB.GetDataSize());
        Assert.Equal(Rows(Path.Combine(dbf, "help.dbf")), GameDataDB.HelpDB.GetDataSize());
        Assert.Equal(Rows(Path.Combine(dbf, "tile.dbf")), GameDataDB.TileDB.GetDataSize());
        Assert.NotEqual("", GameDataDB.GetRoleName(1));
        // ProcessDBF, run at the end of each pass, walks the army table to its end.
        Assert.Null(GameDataDB.ArmyDB.GetDataByOrder());
    }

    [Fact]
    public void LocalisedRowsComeFirstAndEachLoadStartsAfresh()
    {
        Write("en_us/dbf/StringTable.dbf", "{\"GUID\":1,\"Data\":\"local\"}\n");
        // Blank lines, with "\r\n" or "\n" endings, are skipped, so the base file has two rows.
        // GUID 1 comes from the localised file.
        Write("dbf/StringTable.dbf", "{\"GUID\":1,\"Data\":\"base\"}\r\n\r\n{\"GUID\":2,\"Data\":\"base only\"}\r\n\n");
        Write("dbf/Role.dbf", "{\"GUID\":5,\"RoleName\":1}\n{\"GUID\":6,\"RoleName\":3}\n");
        Load(folder);
        Assert.Equal("local", GameDataDB.GetString(1));
        Assert.Equal("base only", GameDataDB.GetString(2));
        Assert.Equal(2, GameDataDB.StringTableDB.GetDataSize());
        Assert.Equal("local", GameDataDB.GetRoleName(5));
        // Role 6 names string 3, which no file has, so its name is empty.
        Assert.Equal("", GameDataDB.GetRoleName(6));
        // A role ID with no row gives "no role!!".
        Assert.Equal("no role!!", GameDataDB.GetRoleName(7));
        // A table with no file loads empty.
        Assert.Equal(0, GameDataDB.SkillDB.GetDataSize());

        // With the role file gone, the second load has no roles, and strings stay at 2 rather than
        // adding up to 4.
        File.Delete(Path.Combine(folder, "dbf/Role.dbf"));
        Load(folder);
        Assert.Equal(0, GameDataDB.RoleDB.GetDataSize());
        Assert.Equal(2, GameDataDB.StringTableDB.GetDataSize());
    }
}
