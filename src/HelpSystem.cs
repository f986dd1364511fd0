/*
 * The teaching pages: bit i of TeachFlags opens HelpDBF row i + 1 in the help screen. HelpN opens
 * page N the first time the game reaches it and shows the page's story; Help1, Help3, Help4 and
 * Help6 are reached on the first round of their stage, the others by the story scripts. The flags
 * are system data, kept across games.
 */
using System.Collections;

public class HelpSystem
{
    private const int Help1Stage = 1;
    private const int Help3Stage = 2;
    private const int Help4Stage = 3;
    private const int Help6Stage = 4;

    public BitArray TeachFlags;

    public void Initialize()
    {
        TeachFlags = new BitArray(GameDefine.MAX_TEACH_FLAG);
    }

    public bool IsOpenTeachButton()
    {
        foreach (bool flag in TeachFlags)
        {
            if (flag)
            {
                return true;
            }
        }
        return false;
    }

    private void OpenHelp(int helpGUID)
    {
        if (TeachFlags.Get(helpGUID - 1))
        {
            return;
        }
        TeachFlags.Set(helpGUID - 1, true);
        HelpDBF dbf = GameDataDB.HelpDB.GetData(helpGUID);
        if (dbf != null)
        {
            EventCommand.StoryUI(dbf.StoryID, false);
        }
    }

    // Opens the page when the stage is the one it teaches on.
    private void OpenHelpOnStage(int stageGUID, int helpStage, int helpGUID)
    {
        if (stageGUID == helpStage)
        {
            OpenHelp(helpGUID);
        }
    }

    public void Help1(int stageGUID)
    {
        OpenHelpOnStage(stageGUID, Help1Stage, 1);
    }

    public void Help2()
    {
        OpenHelp(2);
    }

    public void Help3(int stageGUID)
    {
        OpenHelpOnStage(stageGUID, Help3Stage, 3);
    }

    public void Help4(int stageGUID)
    {
        OpenHelpOnStage(stageGUID, Help4Stage, 4);
    }

    public void Help5()
    {
        OpenHelp(5);
    }

    public void Help6(int stageGUID)
    {
        OpenHelpOnStage(stageGUID, Help6Stage, 6);
    }

    public void Help7()
    {
        OpenHelp(7);
    }

    public void Save(GameFileStream gameFilestream)
    {
        int[] flags = new int[1];
        TeachFlags.CopyTo(flags, 0);
        gameFilestream.WriteInt(flags[0]);
    }

    public void Load(GameFileStream gameFilestream)
    {
        TeachFlags = new BitArray(new int[] { gameFilestream.ReadInt() });
    }
}
