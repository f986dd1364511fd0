/*
 * Drives the big map's angel guide and the options menu's help list through GameRun's
 * frame-by-frame start and clicks. Each fact begins with BigMap, which starts the game, fills the
 * guide and help prefabs and skips the opening story to the big map. The guide's card, story and
 * monster tabs and the help pages are then checked through their labels. WinCard unlocks picture 1
 * stage by stage, OpenCard opens its card, ReadStory clicks a story through to the state it
 * returns to, and CloseGuide backs out to the big map.
 */
using UnityEngine;
using Xunit;

// The angel guide from the big map's menu, and the help pages from the options menu.
public class GuideTests
{
    // A new game (story skipped) on the big map, behind the load (tables, then what follows the load).
    // The prefabs hold: the story's few-line labels, the leader's meshes, a guide card's four stars,
    // the help button's name label and picture.
    static EOA4Application BigMap()
    {
        // GameRun.Start destroys whatever an earlier fact left and gives a fresh data folder, so
        // no card, quest or seen help carries over between facts.
        EOA4Application app = GameRun.Start();
        Art.Hold();
        // The prefabs are filled before GameRun.NewGameToBigMap, so they are already complete
        // while the story and the big map run.
        UIGuideCard card = ResourceManager.Instance.GetGUI("UIMainGuide").GetComponent<UIMainGuide>().CardPrefab;
        Art.Slots(card, 4, "Stars");
        GameObject toggle = ResourceManager.Instance.GetGUI("UIHelp").GetComponent<UIHelp>().CloneToggle;
        Art.Kids(toggle.transform, "Label(Name)", "Sprite(Picture)");
        GameRun.NewGameToBigMap();
        return app;
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so this throws on a label that is hidden;
    /// callers read only labels their screen shows.
    /// </summary>
    static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

    // The story screen's speech box, once it has typed a little.
    static string Line()
    {
        // Waits up to GameRun.Until's default 30 seconds for the normal speech box, then gives it
        // one second to type; the text is usually still partial, which is why callers use
        // StartsWith.
        GameRun.Until(() => GameObject.Find("UIStory/content1_N") != null);
        GameRun.Wait(1f);
        return Label("UIStory/content1_N");
    }

    static void ReadStory(string back)
    {
        // The returned text is dropped: the call only waits until the story's box is up and
        // typing.
        Line();
        // Each click is followed by half a second, and the loop stops early once the story has
        // ended; a story needing more than three clicks leaves Until below to time out.
        for (int i = 0; i < 3 && GameRun.State() == "StoryState"; i++) { GameRun.Click("UIStory/background"); GameRun.Wait(0.5f); }
        GameRun.Until(() => GameRun.State() == back);
    }

    static void OpenCard(string tab)
    {
        // GameRun.Click runs a frame after each click, so card00 exists by the next click; a null
        // tab keeps the page the guide opens on, the one showing UIGuideCardInfo.
        GameRun.Click("UIBigMapMenu/buttonGuide");
        GameRun.Click("card00");
        if (tab != null) GameRun.Click("UIGuideButton/" + tab);
    }

    static void CloseGuide()
    {
        while (GameRun.State() == "GuideState") GameRun.Click("UIGuideButton/ButtonClose");
        GameRun.Until(() => GameRun.State() == "BigMapState");
    }

    static void WinCard(EOA4Application app, int stages)
    {
        // Sets the bit of each stage from 1 to stages for picture 1; stages = 4 sets all four that
        // unlock the card, 3 leaves it closed.
        for (int stage = 1; stage <= stages; stage++) app.m_AngelGuideSystem.AddNewPictureBit(1, stage);
    }

    [Fact]
    public void AGuideCardWonInFourStagesShowsItsPictureInfoAndStory()
    {
        EOA4Application app = BigMap();
        WinCard(app, 4);
        // Marks quest 1 finished in the guide system alone, so the card's story opens without
        // going through the quest system.
        app.m_AngelGuideSystem.SetQuestFinish(1);
        OpenCard(null);
        Assert.Equal("Captain of the Harbor Watch", Label("UIGuideCardInfo/LabelNick"));
        Assert.Equal("Army_Swordsman", GameObject.Find("UIGuideCardInfo/SpritePICBox").GetComponent<UISprite>().spriteName);
        GameRun.Click("UIGuideButton/ButtonStory");
        Assert.Equal("The Harbor Oath", Label("UIGuideStory/LabelStoryName1"));
        GameRun.Click("UIGuideStory/ButtonStory1");
        Assert.StartsWith("Rowan s", Line());
        ReadStory("GuideState");
        Assert.Equal("The Harbor Oath", Label("UIGuideStory/LabelStoryName1"));
        GameRun.Click("UIGuideButton/ButtonClose");
        Assert.Equal("Rowan", Label("card00/LabelName"));
        CloseGuide();
        Assert.NotNull(GameObject.Find("UIBigMapMenu/buttonGuide"));
    }

    [Fact]
    public void ACardStaysClosedUntilWonInFourStages()
    {
        EOA4Application app = BigMap();
        WinCard(app, 3);
        // Stage 3 is already set by WinCard, so adding it again reports false.
        Assert.False(app.m_AngelGuideSystem.AddNewPictureBit(1, 3));
        OpenCard(null);
        Assert.Null(GameObject.Find("card00/SpritePlayer"));
        Assert.Equal("", Label("UIGuideCardInfo/LabelNick"));
        GameRun.Click("UIGuideButton/ButtonMonster");
        Assert.Equal("????", Label("card00/LabelName"));
        CloseGuide();
        // Stages 1 to 3 are added again and stage 4 is new, which opens the card.
        WinCard(app, 4);
        OpenCard(null);
        Assert.Equal("Captain of the Harbor Watch", Label("UIGuideCardInfo/LabelNick"));
    }

    [Fact]
    public void ACardsStoryStaysClosedUntilItsQuestIsFinished()
    {
        EOA4Application app = BigMap();
        WinCard(app, 4);
        OpenCard("ButtonStory");
        Assert.Equal("", Label("UIGuideStory/LabelStoryName1"));
        Assert.NotNull(GameObject.Find("UIGuideStory/SpriteNoStory"));
        CloseGuide();
        // FinishQuest finishes the quest whose ID is in m_finishQuestID, so the field is set
        // first; this time the story opens through the quest system.
        app.m_QuestSystem.m_finishQuestID = 1;
        app.m_QuestSystem.FinishQuest();
        OpenCard("ButtonStory");
        Assert.Equal("The Harbor Oath", Label("UIGuideStory/LabelStoryName1"));
        Assert.Null(GameObject.Find("UIGuideStory/SpriteNoStory"));
    }

    [Fact]
    public void HelpsSeenInTheGameAreListedInTheOptionsHelp()
    {
        BigMap();
        EventCommand.StartHelp2();
        ReadStory("BigMapState");
        EventCommand.StartHelp5();
        ReadStory("BigMapState");
        GameRun.Click("UIBigMapMenu/buttonOptions");
        GameRun.Click("UISystemOption/buttonHelp");
        UIButton[] pages = GameObject.Find("UIHelp").GetComponent<UIHelp>().ButtonList.ToArray();
        // The list holds exactly the two helps just read, named by each page button's
        // "Label(Name)" child, in this order.
        Assert.Equal(new[] { "Attacking", "Ending a Turn" }, System.Array.ConvertAll(pages, b => b.transform.Find("Label(Name)").GetComponent<UILabel>().text));
        // The page buttons are found by component rather than by name, so UICamera.Click is used
        // directly; Line then runs the frames.
        UICamera.Click(pages[1].gameObject);
        Assert.StartsWith("When e", Line());
        ReadStory("HelpState");
        GameRun.Click("UIHelp/ButtonClose");
        Assert.Equal("SysOptionState", GameRun.State());
    }

    [Fact]
    public void TheHelpButtonWaitsForAHelpAndEachHelpShowsOnce()
    {
        BigMap();
        GameRun.Click("UIBigMapMenu/buttonOptions");
        GameRun.Click("UISystemOption/buttonHelp");
        Assert.Equal("SysOptionState", GameRun.State());
        GameRun.Click("UISystemOption/ButtonClose");
        GameRun.Until(() => GameRun.State() == "BigMapState");
        EventCommand.StartHelp7();
        ReadStory("BigMapState");
        // A help already seen starts no story, so the state stays on the big map; the check is
        // made straight after the call.
        EventCommand.StartHelp7();
        Assert.Equal("BigMapState", GameRun.State());
        GameRun.Click("UIBigMapMenu/buttonOptions");
        GameRun.Click("UISystemOption/buttonHelp");
        Assert.Equal("HelpState", GameRun.State());
    }

    [Fact]
    public void TheStoryBackgroundIsHiddenAgainWhenACardsStoryEnds()
    {
        EOA4Application app = BigMap();
        WinCard(app, 4);
        app.m_AngelGuideSystem.SetQuestFinish(1);
        OpenCard("ButtonStory");
        GameRun.Click("UIGuideStory/ButtonStory1");
        ReadStory("GuideState");
        Assert.Null(GameObject.Find("UIGuideButton/SpriteStoryBG"));
        Assert.NotNull(GameObject.Find("UIGuideStory/ButtonStory1"));
    }

    // A second role card: the monster page (one card) shows no card left from the role page (two cards).
    [Fact]
    public void APageWithFewerCardsHidesTheCardsOfTheLastPage()
    {
        EOA4Application app = BigMap();
        GameDataDB.AngelPictureDB.AddData(new AngelPictureDBF { GUID = 3, RoleID = 2, PictureName = 10001, TexManager = 12 });
        app.m_AngelGuideSystem.SetAllNewGuide();
        GameRun.Click("UIBigMapMenu/buttonGuide");
        Assert.NotNull(GameObject.Find("card01"));
        GameRun.Click("UIGuideButton/ButtonMonster");
        Assert.NotNull(GameObject.Find("card00"));
        Assert.Null(GameObject.Find("card01"));
    }
}
