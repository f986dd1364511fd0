/*
 * Drives an NGUI story screen that steps through records from GameDataDB.StoryDB, where each
 * record names the next one by GUID. BeginStory resets the screen, loads the first record through
 * LoadStoryDBF and starts three blink loops. LoadStoryDBF applies music, speech, role images and
 * the speaker, switches to one of four pages (first dialogue, second dialogue, narration,
 * background) and hands the record to the matching Process method. Dialogue pages advance through
 * ManualLoadNextStory, or through AutoLoadNextStory(float) when the record asks for auto play.
 * Narration and background pages advance on a timer through AutoLoadNextStory() and LoadNextStory,
 * gated by the shared isFinishEnd flag. Dialogue text is typed into a hidden clone of its label;
 * LateUpdate copies it back into the visible label trimmed to its line limit, and Update shows the
 * continue cursor once no typewriter is left.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// The public UIPanel, UISprite and UILabel fields are the scene references this component drives,
/// and most private fields hold the state of the record on screen.
/// </summary>
internal class UIStory : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIStory";

    /// <summary>
    /// LoadStoryDBF leaves only one of the four pages active, chosen by the event type.
    /// </summary>
    public UIPanel pageDialogue1;
    public UIPanel pageDialogue2;
    public UIPanel pageStory;
    public UIPanel pageBackground;
    public UISprite background;
    public UISprite background2;
    public UISprite blackBackground;
    /// <summary>
    /// Bust sprites for the three role slots of the first dialogue page; each has a matching
    /// closed-eye overlay that the blink loops show for 0.1 s.
    /// </summary>
    public UISprite leftRole;
    public UISprite middleRole;
    public UISprite rightRole;
    public UISprite leftRoleCloseEye;
    public UISprite middleRoleCloseEye;
    public UISprite rightRoleCloseEye;
    /// <summary>
    /// Head pictures for the second dialogue page: topRole shows the left speaker's head and
    /// bottomRole the right speaker's.
    /// </summary>
    public UISprite topRole;
    public UISprite bottomRole;
    /// <summary>
    /// The _N and _S variants of the first box, its text and its name are picked by the properties
    /// below: _S for Think and Shout, _N for every other type.
    /// </summary>
    public UISprite stringBackground1_N;
    public UISprite stringBackground1_S;
    public UISprite stringBackground2;
    public UISprite stringBackground3;
    public UISprite stringBackground4;
    public UILabel  content1_N;
    public UILabel  content1_S;
    public UILabel  content2;
    public UILabel  content3;
    public UILabel  content4;
    public UILabel  showName1_N;
    public UILabel showName1_S;
    public UILabel  showName2;
    public UILabel  showName4;
    /// <summary>
    /// Narration text of the story page; its TweenAlpha, cached as ta, fades that page in and out.
    /// </summary>
    public UILabel  story;

    /// <summary>
    /// Each cursor array holds two sprites; ShowCursor lights index 1 when AutoPlay is on and index
    /// 0 otherwise.
    /// </summary>
    public UISprite[] targetDialogue_N = new UISprite[2];
    public UISprite[] targetDialogue_S = new UISprite[2];
    public UISprite[] targetTop = new UISprite[2];
    public UISprite[] targetBottom = new UISprite[2];

    /// <summary>
    /// Reveal speed given to each new TypewriterEffect; speedUpTypeWriteEffect raises running ones
    /// to 999.
    /// </summary>
    public int charsPerSecond = 10;
    /// <summary>
    /// Seconds for the story page's fade in and fade out.
    /// </summary>
    public float TweenAlphaTime = 2.0f;
    /// <summary>
    /// When true, the cursor uses its second sprite and AutoLoadNextStory(float) advances dialogue
    /// by itself; when false, that coroutine only clears its handle.
    /// </summary>
    public bool AutoPlay = false;


    // If you want, you could change the min and max times...
    private float WinkTimeIntervalMin = 2.0f;
    /// <summary>
    /// Each blink draws a fresh random wait between the two bounds, so with the defaults a slot
    /// blinks every 2 to 5 seconds.
    /// </summary>
    private float WinkTimeIntervalMax = 5.0f;

    /// <summary>
    /// Last nonzero box type from a record. Reset does not clear it, and it decides which variant
    /// stringBackground1, content1, showName1 and targetDialogue return.
    /// </summary>
    private StoryDefine.DIALOGUEBOX_TYPE DialogueBoxType;

    /// <summary>
    /// GUID of the record to load next. 0 marks the end, because LoadStoryDBF returns 0 when it
    /// finds no record.
    /// </summary>
    private int         NextGUID = 0;
    /// <summary>
    /// Think and Shout share the _S box; every other value, including a type never set, gets _N.
    /// </summary>
    public UISprite stringBackground1
    {
        get 
        {
            switch (DialogueBoxType)
            {
                case StoryDefine.DIALOGUEBOX_TYPE.Think:
                    return stringBackground1_S;
                case StoryDefine.DIALOGUEBOX_TYPE.Shout:
                    return stringBackground1_S;
                default:
                    return stringBackground1_N;
            }
        }
    }
    public UILabel content1
    {
        get
        {
            switch (DialogueBoxType)
            {
                case StoryDefine.DIALOGUEBOX_TYPE.Think:
                    return content1_S;
                case StoryDefine.DIALOGUEBOX_TYPE.Shout:
                    return content1_S;
                default:
                    return content1_N;
            }
        }
    }
    public UILabel showName1
    {
        get
        {
            switch (DialogueBoxType)
            {
                case StoryDefine.DIALOGUEBOX_TYPE.Think:
                    return showName1_S;
                case StoryDefine.DIALOGUEBOX_TYPE.Shout:
                    return showName1_S;
                default:
                    return showName1_N;
            }
        }
    }
    /// <summary>
    /// HideCursor and ShowCursor reach the cursor of the box variant in use through this property.
    /// </summary>
    public UISprite[] targetDialogue
    {
        get
        {
            switch (DialogueBoxType)
            {
                case StoryDefine.DIALOGUEBOX_TYPE.Think:
                    return targetDialogue_S;
                case StoryDefine.DIALOGUEBOX_TYPE.Shout:
                    return targetDialogue_S;
                default:
                    return targetDialogue_N;
            }
        }
    }
    public int getNextGUID { get { return NextGUID; } }

    /// <summary>
    /// Gate for LoadNextStory. Reset, ManualLoadNextStory, the background timer and the end of a
    /// story fade out set it true; LoadStoryDBF sets it false once it has found a record.
    /// </summary>
    private bool        isFinishEnd;
    public bool getFinishEnd { get { return isFinishEnd; } }

    /// <summary>
    /// Seconds the story or background page stays before it advances, copied from the record's
    /// BGShowTime.
    /// </summary>
    private float       CurrentExistTime = 0.0f;
    /// <summary>
    /// True while Update is still counting the bust crossfade cooldown down; the setter discards
    /// any value.
    /// </summary>
    public bool isCooldown { get { return 0.0f < cooldown ;} private set { } }

    /// <summary>
    /// LastCurrentEventType keeps the page type of the record before the current one, so ChangeRole
    /// can tell when the page has changed.
    /// </summary>
    private StoryDefine.EVENT_TYPE          CurrentEventType = StoryDefine.EVENT_TYPE.SameAsPrevious;
    private StoryDefine.EVENT_TYPE          LastCurrentEventType = StoryDefine.EVENT_TYPE.SameAsPrevious;
    /// <summary>
    /// Kept across records until a record gives a nonzero ShowBust.
    /// </summary>
    private StoryDefine.SHOWBUST_TYPE       CurrentShowBustType = StoryDefine.SHOWBUST_TYPE.SameAsPrevious;

    /// <summary>
    /// Role rows per slot. The top slot mirrors the left and the bottom slot the right, and a role
    /// ID that finds no row leaves the previous row in place.
    /// </summary>
    private RoleDBF                         LeftRoleDBF = null;
    private RoleDBF                         MiddleRoleDBF = null;
    private RoleDBF                         RightRoleDBF = null;
    private RoleDBF                         TopRoleDBF = null;
    private RoleDBF                         BottomRoleDBF = null;
    /// <summary>
    /// Speaker chosen by the record's TalkRole; null for an unmanned speaker.
    /// </summary>
    private RoleDBF                         TalkRoleDBF = null;

    private RoleImageDBF                    LeftRoleImageDBF = null;
    private RoleImageDBF                    MiddleRoleImageDBF = null;
    private RoleImageDBF                    RightRoleImageDBF = null;
    private RoleImageDBF                   TopRoleImageDBF = null;
    private RoleImageDBF                    BottomRoleImageDBF = null;
    private RoleImageDBF                    TalkRoleImageDBF = null;

    /// <summary>
    /// TweenAlpha of the story label, fetched in Reset together with finishTweenAlpha as its finish
    /// callback.
    /// </summary>
    private TweenAlpha ta = null;
    /// <summary>
    /// Cursor to show once typing ends: 0 none, 1 dialogue box, 2 top box, 3 bottom box.
    /// </summary>
    private int showTarget = 0;
    /// <summary>
    /// Set to 0.3 s whenever a bust crossfade starts and counted down in Update; blink loops
    /// starting meanwhile wait it out plus 1 s.
    /// </summary>
    private float cooldown = 0;

    /// <summary>
    /// Running AutoLoadNextStory(float) for the current record, or null when none is pending.
    /// </summary>
    private Coroutine AutoLoadNextStoryHandle;

    private UIStory() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    /// <summary>
    /// Hides both sprites of every cursor array; the bound 2 matches the array sizes given at
    /// declaration.
    /// </summary>
    private void HideCursor()
    {
        for (int i = 0; i < 2; ++i)
        {
            targetDialogue[i].gameObject.SetActive(false);
            targetTop[i].gameObject.SetActive(false);
            targetBottom[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Clears all cursors first, so only the one picked by showTarget and AutoPlay stays lit.
    /// </summary>
    private void ShowCursor()
    {
        HideCursor();
        Index = AutoPlay ? 1 : 0;
        switch (showTarget)
        {
            case 1:
                targetDialogue[Index].gameObject.SetActive(true);
                break;
            case 2:
                targetTop[Index].gameObject.SetActive(true);
                break;
            case 3:
                targetBottom[Index].gameObject.SetActive(true);
                break;
        }
    }

	/// <summary>
	/// Counts the crossfade cooldown down each frame. The cursor is shown once per record, because
	/// showTarget is cleared right after ShowCursor.
	/// </summary>
	private void Update()
    {
        if (0.0f < cooldown)
            cooldown -= Time.deltaTime;
        if (showTarget != 0 && isFinishTypeWriteEffect())
        {
            ShowCursor();
            showTarget = 0;
        }
    }
    /// <summary>
    /// Reset runs after base initialisation, so the screen starts empty with isFinishEnd true.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        Reset();
    }
    /// <summary>
    /// Gives every sprite 0 and empties every label, clears the record state and stops speech.
    /// DialogueBoxType, LastCurrentEventType, cooldown, DBFAutoPlay and running coroutines are left
    /// as they are.
    /// </summary>
    private void Reset()
    {
		//let UI Remove all Picture
		Utility.ChangeAtlasSprite(background, 0);
        Utility.ChangeAtlasSprite(background2, 0);
        Utility.ChangeAtlasSprite(leftRole, 0);
        Utility.ChangeAtlasSprite(middleRole, 0);
        Utility.ChangeAtlasSprite(rightRole, 0);
        Utility.ChangeAtlasSprite(leftRoleCloseEye, 0);
        Utility.ChangeAtlasSprite(middleRoleCloseEye, 0);
        Utility.ChangeAtlasSprite(rightRoleCloseEye, 0);
		Utility.ChangeAtlasSprite(topRole, 0);
        Utility.ChangeAtlasSprite(bottomRole, 0);
		Utility.ChangeAtlasSprite(stringBackground1_N, 0);
        Utility.ChangeAtlasSprite(stringBackground1_S, 0);
        Utility.ChangeAtlasSprite(stringBackground2, 0);
        Utility.ChangeAtlasSprite(stringBackground3, 0);
        Utility.ChangeAtlasSprite(stringBackground4, 0);

        content1.text = string.Empty;
        content2.text = string.Empty;
        content3.text = string.Empty;
        content4.text = string.Empty;
        showName1.text = string.Empty;
        showName2.text = string.Empty;
        showName4.text = string.Empty;
        story.text = string.Empty;

        NextGUID = 0;
        isFinishEnd = true;
        CurrentExistTime = 0.0f;
        CurrentEventType = StoryDefine.EVENT_TYPE.SameAsPrevious;
        CurrentShowBustType = StoryDefine.SHOWBUST_TYPE.SameAsPrevious;

        LeftRoleImageDBF = null;
        MiddleRoleImageDBF = null;
        RightRoleImageDBF = null;
        TopRoleImageDBF = null;
        BottomRoleImageDBF = null;
        TalkRoleImageDBF = null;

        LeftRoleDBF = null;
        MiddleRoleDBF = null;
        RightRoleDBF = null;
        TopRoleDBF = null;
        BottomRoleDBF = null;
        TalkRoleDBF = null;

        showTarget = 0;
        // The tween is fetched again on each reset and its finish callback set again, so
        // finishTweenAlpha watches the story label's tween.
        ta = story.GetComponent<TweenAlpha>();

        ta.SetOnFinished(finishTweenAlpha);

        MusicControlSystem.StopSpeech();
    }

    /// <summary>
    /// A GUID of 0 only resets the screen and leaves it shown or hidden as it was.
    /// </summary>
    public void BeginStory(int iGUID)
    {
        Reset();
        if (iGUID == 0)
        {
            return;
        }
        Show();

        // NextGUID must hold the GUID before LoadStoryDBF runs, because that method reads the
        // field; its return value then replaces it with the record's NextEvent.
        NextGUID = iGUID;
        NextGUID = LoadStoryDBF();

        // One blink loop per slot, index 0 left, 1 middle, 2 right, each starting after its own
        // random wait.
        StartCoroutine(WinkAndWaitForSecond(UnityEngine.Random.Range(WinkTimeIntervalMin, WinkTimeIntervalMax), 0));
        StartCoroutine(WinkAndWaitForSecond(UnityEngine.Random.Range(WinkTimeIntervalMin, WinkTimeIntervalMax), 1));
        StartCoroutine(WinkAndWaitForSecond(UnityEngine.Random.Range(WinkTimeIntervalMin, WinkTimeIntervalMax), 2));
    }

    /// <summary>
    /// Once the screen is hidden, each blink loop ends at its next IsVisible check.
    /// </summary>
    public void CloseStory()
    {
        Reset();
        Hide();
    }

    /// <summary>
    /// Advances only the two dialogue pages, and only when StoryEffectBase.bCheckExeScript returns
    /// false for this object; story and background pages move on through their timers. Setting
    /// isFinishEnd first lets LoadNextStory load at once instead of waiting.
    /// </summary>
    public void ManualLoadNextStory()
    {
        switch (CurrentEventType)
        {
            case StoryDefine.EVENT_TYPE.SameAsPrevious:
                {
                }
                break;
            case StoryDefine.EVENT_TYPE.SameAsDialogue1:
            case StoryDefine.EVENT_TYPE.SameAsDialogue2:
                {
                    if (!StoryEffectBase.bCheckExeScript(this.gameObject))
                    {
                        isFinishEnd = true;
                        StartCoroutine(LoadNextStory());
                    }
                }
                break;
            case StoryDefine.EVENT_TYPE.SameAsStory:
            case StoryDefine.EVENT_TYPE.SameAsBackground:
                break;
        }
    }
    /// <summary>
    /// Started by LoadNextStory after each record. Dialogue pages do nothing here. The story page
    /// waits CurrentExistTime, fades its text from 1 to 0 over TweenAlphaTime, then waits in
    /// LoadNextStory until finishTweenAlpha sets isFinishEnd. The background page has no fade, so
    /// it sets isFinishEnd itself.
    /// </summary>
    public IEnumerator AutoLoadNextStory()
    {
        switch (CurrentEventType)
        {
            case StoryDefine.EVENT_TYPE.SameAsPrevious:
                {
                }
                break;
            case StoryDefine.EVENT_TYPE.SameAsDialogue1:
                {
                }
                break;
            case StoryDefine.EVENT_TYPE.SameAsStory:
                {
                    yield return new WaitForSeconds(CurrentExistTime);

                    // Writing value and copying it into start, then end, gives the tween a range
                    // of 1 to 0 before it restarts.
                    ta.value = 1.0f;
                    ta.SetStartToCurrentValue();
                    ta.value = 0.0f;
                    ta.SetEndToCurrentValue();
                    ta.duration = TweenAlphaTime;
                    ta.ResetToBeginning();
                    ta.PlayForward();
                    yield return StartCoroutine(LoadNextStory());
                }
                break;
            case StoryDefine.EVENT_TYPE.SameAsBackground:
                {
                    yield return new WaitForSeconds(CurrentExistTime);
                    //skip above tweenAlpha effect
                    isFinishEnd = true;
                    yield return StartCoroutine(LoadNextStory());
                }
                break;
        }
    }

    /// <summary>
    /// Polls each frame until isFinishEnd is true, loads the next record and starts the timer for
    /// the new page type. Example: on a story page with BGShowTime 4 and TweenAlphaTime 2, the fade
    /// out starts 4 s after the record loads, and the next record loads when it ends, about 6 s in.
    /// </summary>
    public IEnumerator LoadNextStory()
    {
        while (!isFinishEnd)
        {
            yield return null;
        }
        NextGUID = LoadStoryDBF();
        StartCoroutine(AutoLoadNextStory());
    }

    /// <summary>
    /// Which of the two cursor sprites ShowCursor lights.
    /// </summary>
    private int         Index = 0;

    /// <summary>
    /// Loads the record at NextGUID and returns its NextEvent, or 0 when there is none; callers
    /// store the result back in NextGUID. A pending AutoLoadNextStory(float) is stopped first, so a
    /// wait begun for the previous record cannot advance past this one.
    /// </summary>
    private int LoadStoryDBF()
    {
        if(AutoLoadNextStoryHandle != null)
        {
            StopCoroutine(AutoLoadNextStoryHandle);
            AutoLoadNextStoryHandle = null;
        }

        StoryDefine.StoryDBF        dbf = GameDataDB.StoryDB.GetData(NextGUID);
        // GUID 0 is the normal end and stays silent; any other missing GUID is logged. In both
        // cases the screen stays as it was and isFinishEnd is not cleared.
        if (dbf == null)
        {
            if (NextGUID != 0)
                Debug.LogError("storyDBF[" + NextGUID + "] Error!!");
            return 0;
        }
        // A type of 0 keeps the previous box type.
        if (dbf.DialogueBoxType != 0)
            DialogueBoxType = (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType;

        AudioClip clip;
        if (!string.IsNullOrEmpty(dbf.EventMusic))
        {
            clip = ResourceManager.Instance.GetMusic(dbf.EventMusic, true);
            MusicControlSystem.Fade_PlayBackgroundMusic(clip, 1.0f, true);
        }
        if (!string.IsNullOrEmpty(dbf.EventSound))
        {
            clip = ResourceManager.Instance.GetSound(dbf.EventSound, true);
            MusicControlSystem.PlaySound(clip, 1);
        }

        // Wait before auto play may advance: the speech clip's length when one loads, else 0.1 s.
        float iAutoPlayWaitOSEndTime = 0.1f;

        if (!string.IsNullOrEmpty(dbf.OS))
        {
            clip = ResourceManager.Instance.GetOS(dbf.OS, true);
            MusicControlSystem.PlaySpeech(clip);
            if(null != clip)
                iAutoPlayWaitOSEndTime = clip.length;
        }
        else
        {
            MusicControlSystem.StopSpeech();
        }


        // The auto play coroutine's handle is kept so the next LoadStoryDBF call can stop it.
        DBFAutoPlay = dbf.AutoPlay != 0;
        if (DBFAutoPlay)
        {
            AutoLoadNextStoryHandle = StartCoroutine(AutoLoadNextStory(iAutoPlayWaitOSEndTime));
        }

        // SpriteSetRestore components are destroyed at once, not at end of frame, before the bust
        // sprites are replaced below.
        if (leftRole.gameObject.GetComponent<SpriteSetRestore>() != null)
        {
            DestroyImmediate(leftRole.gameObject.GetComponent<SpriteSetRestore>());
        }
        if (middleRole.gameObject.GetComponent<SpriteSetRestore>() != null)
        {
            DestroyImmediate(middleRole.gameObject.GetComponent<SpriteSetRestore>());
        }
        if (rightRole.gameObject.GetComponent<SpriteSetRestore>() != null)
        {
            DestroyImmediate(rightRole.gameObject.GetComponent<SpriteSetRestore>());
        }
        // From here on LoadNextStory waits until something sets isFinishEnd again.
        isFinishEnd = false;
        // A role ID that finds no row leaves that slot's previous role.
        RoleDBF rDBF = GameDataDB.RoleDB.GetData(dbf.LeftRole);
        if (rDBF != null)
        {
            // The left role also fills the top slot and the right role the bottom slot; the second
            // dialogue page takes its head pictures from these.
            TopRoleDBF = LeftRoleDBF = rDBF;
            LeftRoleImageDBF = GameDataDB.RoleImageDB.GetData(LeftRoleDBF.RoleImage);
            TopRoleImageDBF = GameDataDB.RoleImageDB.GetData(LeftRoleDBF.RoleImage);
        }
        rDBF = GameDataDB.RoleDB.GetData(dbf.MiddleRole);
        if (rDBF != null)
        {
            MiddleRoleDBF = rDBF;
            MiddleRoleImageDBF = GameDataDB.RoleImageDB.GetData(MiddleRoleDBF.RoleImage);
        }
        rDBF = GameDataDB.RoleDB.GetData(dbf.RightRole);
        if (rDBF != null)
        {
            BottomRoleDBF = RightRoleDBF = rDBF;
            RightRoleImageDBF = GameDataDB.RoleImageDB.GetData(RightRoleDBF.RoleImage);
            BottomRoleImageDBF = GameDataDB.RoleImageDB.GetData(RightRoleDBF.RoleImage);
        }

        // The checks read the record's raw EventType, not CurrentEventType. With EventType 1 the
        // left and right speakers come from the bust slots, otherwise from the top and bottom
        // slots, which hold the same roles; a middle speaker exists only for EventType 1.
        switch ((StoryDefine.TALKROLE_TYPE)dbf.TalkRole)
        {
            case StoryDefine.TALKROLE_TYPE.SameAsPrevious:
                break;
            case StoryDefine.TALKROLE_TYPE.Unmanned:
                TalkRoleImageDBF = null;
                TalkRoleDBF = null;
                break;
            case StoryDefine.TALKROLE_TYPE.Left:
                TalkRoleImageDBF = dbf.EventType == 1 ? LeftRoleImageDBF : TopRoleImageDBF;
                TalkRoleDBF = dbf.EventType == 1 ? LeftRoleDBF : TopRoleDBF;
                break;
            case StoryDefine.TALKROLE_TYPE.Middle:
                TalkRoleImageDBF = dbf.EventType == 1 ? MiddleRoleImageDBF : null;
                TalkRoleDBF = dbf.EventType == 1 ? MiddleRoleDBF : null;
                break;
            case StoryDefine.TALKROLE_TYPE.Right:
                TalkRoleImageDBF = dbf.EventType == 1 ? RightRoleImageDBF : BottomRoleImageDBF;
                TalkRoleDBF = dbf.EventType == 1 ? RightRoleDBF : BottomRoleDBF;
                break;
        }
        // CurrentEventType changes only for nonzero record values, and its old value is saved
        // first so ChangeRole can detect a page switch.
        CurrentExistTime = dbf.BGShowTime;
        LastCurrentEventType = CurrentEventType;
        if (dbf.EventType != 0)
            CurrentEventType = (StoryDefine.EVENT_TYPE)dbf.EventType;
        // SameAsPrevious leaves the pages as they are.
        switch (CurrentEventType)
        {
            case StoryDefine.EVENT_TYPE.SameAsPrevious: break;

            case StoryDefine.EVENT_TYPE.SameAsDialogue1:
                pageDialogue1.gameObject.SetActive(true);
                pageDialogue2.gameObject.SetActive(false);
                pageStory.gameObject.SetActive(false);
                pageBackground.gameObject.SetActive(false);
                break;
            case StoryDefine.EVENT_TYPE.SameAsStory:
                pageDialogue1.gameObject.SetActive(false);
                pageDialogue2.gameObject.SetActive(false);
                pageStory.gameObject.SetActive(true);
                pageBackground.gameObject.SetActive(false);
                break;

            case StoryDefine.EVENT_TYPE.SameAsBackground:
                pageDialogue1.gameObject.SetActive(false);
                pageDialogue2.gameObject.SetActive(false);
                pageStory.gameObject.SetActive(false);
                pageBackground.gameObject.SetActive(true);
                break;
            case StoryDefine.EVENT_TYPE.SameAsDialogue2:
                pageDialogue1.gameObject.SetActive(false);
                pageDialogue2.gameObject.SetActive(true);
                pageStory.gameObject.SetActive(false);
                pageBackground.gameObject.SetActive(false);
                break;
        }
        // Cursors of the previous record are hidden before the page is filled; the Process methods
        // set showTarget for the new one.
        HideCursor();
        switch (CurrentEventType)
        {
            case StoryDefine.EVENT_TYPE.SameAsPrevious:
                break;
            case StoryDefine.EVENT_TYPE.SameAsDialogue1:
                ProcessStoryDialogue1(dbf);
                break;
            case StoryDefine.EVENT_TYPE.SameAsStory:
                ProcessStory(dbf);
                break;
            case StoryDefine.EVENT_TYPE.SameAsBackground:
                ProcessBackground(dbf);
                break;
            case StoryDefine.EVENT_TYPE.SameAsDialogue2:
                ProcessStoryDialogue2(dbf);
                break;
        }
        return dbf.NextEvent;
    }

    /// <summary>
    /// Tweens alpha from 1 to 0 over duration and, when destroy is set, destroys the object after a
    /// WaitForSeconds of the same length. FadeIn does the same from 0 to 1.
    /// </summary>
    private System.Collections.IEnumerator FadeOut(GameObject sprite, float duration, bool destroy)
    {
        TweenAlpha tween = TweenAlpha.Begin(sprite, duration, 0.0f);
        tween.from = 1.0f;
        tween.ResetToBeginning();
        tween.PlayForward();

        yield return new WaitForSeconds(duration);

        if (destroy)
            Destroy(sprite);
    }

    private System.Collections.IEnumerator FadeIn(GameObject sprite, float duration, bool destroy)
    {
        TweenAlpha tween = TweenAlpha.Begin(sprite, duration, 1.0f);
        tween.from = 0.0f;
        tween.ResetToBeginning();
        tween.PlayForward();

        yield return new WaitForSeconds(duration);

        if (destroy)
            Destroy(sprite);
    }

    /// <summary>
    /// The speaker's bust is lit and the others dimmed, the box and name follow the record, and the
    /// text is typed in. Busts are matched to TalkRoleImageDBF with ==, so when there is no speaker
    /// an empty slot also counts as speaking.
    /// </summary>
    private void ProcessStoryDialogue1(StoryDefine.StoryDBF dbf)
    {
        ChangeBackground(dbf.BackGround);
        ChangeBackground2(dbf.BackGround2);

        ChangeLeftRole(TalkRoleImageDBF == LeftRoleImageDBF);
        ChangeMiddleRole(TalkRoleImageDBF == MiddleRoleImageDBF);
        ChangeRightRole(TalkRoleImageDBF == RightRoleImageDBF);


        // The raw record value is passed, so a SameAsPrevious record leaves the box sprite as it
        // is, while stringBackground1 resolves through the type kept in DialogueBoxType.
        ChangeDialogueBox(stringBackground1, (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType);
        ChangeName(showName1);

        // Starts true, so busts show unless the kept ShowBust type is Mark; a type still at
        // SameAsPrevious also shows them.
        bool sameAsPreviousSetting = true;
        if (dbf.ShowBust != 0)
            CurrentShowBustType = (StoryDefine.SHOWBUST_TYPE)dbf.ShowBust;
        switch (CurrentShowBustType)
        {
            case StoryDefine.SHOWBUST_TYPE.SameAsPrevious:
                break;
            case StoryDefine.SHOWBUST_TYPE.Show:
                sameAsPreviousSetting = true;
                break;
            case StoryDefine.SHOWBUST_TYPE.Mark:
                sameAsPreviousSetting = false;
                break;
        }
        leftRole.gameObject.SetActive(sameAsPreviousSetting);
        middleRole.gameObject.SetActive(sameAsPreviousSetting);
        rightRole.gameObject.SetActive(sameAsPreviousSetting);
        SetTypewriterEffect(content1, GameDataDB.GetString(dbf.StoryNote));

        // The record's script is added as a component to the box and to each slot that matched the
        // speaker.
        if (dbf.Script != null)
        {
            ExeSpecial(stringBackground1.gameObject, dbf.Script);
            if (TalkRoleImageDBF == LeftRoleImageDBF)
                ExeSpecial(leftRole.gameObject, dbf.Script);
            if (TalkRoleImageDBF == MiddleRoleImageDBF)
                ExeSpecial(middleRole.gameObject, dbf.Script);
            if (TalkRoleImageDBF == RightRoleImageDBF)
                ExeSpecial(rightRole.gameObject, dbf.Script);
        }
        // Update lights this cursor once typing finishes.
        showTarget = 1;
    }
    /// <summary>
    /// Only one of the three boxes shows: a left speaker uses the top box with a head picture, a
    /// middle speaker the box without a name, a right speaker the bottom box. Old typewriter clones
    /// are destroyed first, so a middle line, set at once without typing, leaves
    /// isFinishTypeWriteEffect true and no cursor. An unmanned speaker is logged and a
    /// SameAsPrevious speaker changes nothing.
    /// </summary>
    private void ProcessStoryDialogue2(StoryDefine.StoryDBF dbf)
    {
        ChangeBackground(dbf.BackGround);
        ChangeBackground2(dbf.BackGround2);


        TypewriterEffect[] target = GetComponentsInChildren<TypewriterEffect>();
        foreach (TypewriterEffect tar in target)
        {
            DestroyImmediate(tar.gameObject);
        }

        TypewriterEffect temp = null;

        switch ((StoryDefine.TALKROLE_TYPE)dbf.TalkRole)
        {
            case StoryDefine.TALKROLE_TYPE.SameAsPrevious:
                break;
            case StoryDefine.TALKROLE_TYPE.Unmanned:
                Debug.LogError("對話模式2不該有謎之聲設定!! GUID=[" + dbf.GUID + "]");
                break;
            case StoryDefine.TALKROLE_TYPE.Left:
                ChangeDialogueBox(stringBackground2, (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType);
                ChangeName(showName2);
                ChangeHeadPicture(topRole);
                stringBackground2.gameObject.SetActive(true);
                stringBackground3.gameObject.SetActive(false);
                stringBackground4.gameObject.SetActive(false);
                SetTypewriterEffect(content2, GameDataDB.GetString(dbf.StoryNote));
                showTarget = 2;
                break;
            case StoryDefine.TALKROLE_TYPE.Middle:
                ChangeDialogueBox(stringBackground3, (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType);
                content3.text = GameDataDB.GetString(dbf.StoryNote);
                stringBackground2.gameObject.SetActive(false);
                stringBackground3.gameObject.SetActive(true);
                stringBackground4.gameObject.SetActive(false);
                break;
            case StoryDefine.TALKROLE_TYPE.Right:
                ChangeDialogueBox(stringBackground4, (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType);
                ChangeName(showName4); 
                ChangeHeadPicture(bottomRole);
                stringBackground4.gameObject.SetActive(true);
                stringBackground3.gameObject.SetActive(false);
                stringBackground2.gameObject.SetActive(false);
                SetTypewriterEffect(content4, GameDataDB.GetString(dbf.StoryNote));
                showTarget = 3;
                break;
        }
        if (null != temp)
            temp.charsPerSecond = charsPerSecond;
    }
    /// <summary>
    /// Sets the narration text and fades it in from 0 to 1 over TweenAlphaTime. finishTweenAlpha
    /// ignores the end of this tween because from is below to; AutoLoadNextStory() fades it out
    /// later.
    /// </summary>
    private void ProcessStory(StoryDefine.StoryDBF dbf)
    {
        ChangeBackground(dbf.BackGround);
        ChangeBackground2(dbf.BackGround2);
        story.text = GameDataDB.GetString(dbf.StoryNote);

        ta.value = 0.0f;
        ta.SetStartToCurrentValue();
        ta.value = 1.0f;
        ta.SetEndToCurrentValue();
        ta.duration = TweenAlphaTime;
        ta.ResetToBeginning();
        ta.PlayForward();
    }
    /// <summary>
    /// Only the two background layers change; the background page holds no text.
    /// </summary>
    private void ProcessBackground(StoryDefine.StoryDBF dbf)
    {
        ChangeBackground(dbf.BackGround);
        ChangeBackground2(dbf.BackGround2);
    }
    /// <summary>
    /// An atlasName of "0" keeps the current image. Otherwise a copy of the old sprite is taken
    /// before the change. If the sprite name differs, the copy is placed where the old sprite was,
    /// faded out over 0.5 s and destroyed while the new image fades in from 0 to 1; an unchanged
    /// name just discards the copy.
    /// </summary>
    private void ChangeBackground2(string atlasName)
    {
		if (background2 == null)
		{
			return;
		}
        if (atlasName == "0")
            return;
        GameObject tmpSprite = Instantiate(background2.gameObject) as GameObject;

        string tmpSpriteName = background2.spriteName;
        Utility.ChangeAtlasSprite(background2, atlasName, null);
        if (tmpSpriteName != background2.spriteName)
        {
            tmpSprite.transform.parent = background2.gameObject.transform.parent;
            tmpSprite.transform.localPosition = background2.gameObject.transform.localPosition;
            tmpSprite.transform.localScale = background2.gameObject.transform.localScale;
            tmpSprite.transform.localRotation = background2.gameObject.transform.localRotation;
            StartCoroutine(FadeOut(tmpSprite, 0.5f, true));
            TweenAlpha temp = TweenAlpha.Begin(background2.gameObject, 0.5f, 1.0f);
            temp.from = 0.0f;
            temp.ResetToBeginning();
        }
        else
        {
            Destroy(tmpSprite);
        }
        // The black backing is turned on at 0.8 alpha for any name but empty or "-1", and is not
        // turned off here. Because ChangeBackground runs first in every Process method, a record
        // that sets both layers ends with the backing at 0.8.
        bool bActive = (!string.IsNullOrEmpty(atlasName) && atlasName != "-1") ? true : false;
        if (bActive)
        {
            blackBackground.gameObject.SetActive(bActive);
            blackBackground.alpha = 0.8f;
        }
    }
    /// <summary>
    /// Same crossfade as ChangeBackground2, but here the name switches the black backing on or off
    /// at full alpha, so an empty name or "-1" hides it.
    /// </summary>
    private void ChangeBackground(string atlasName)
    {
		if (background == null)
		{
			return;
		}
        if (atlasName == "0")
            return;
        GameObject tmpSprite = Instantiate(background.gameObject) as GameObject;

        string tmpSpriteName = background.spriteName;
        Utility.ChangeAtlasSprite(background, atlasName, null);
        if (tmpSpriteName != background.spriteName)
        {
            tmpSprite.transform.parent = background.gameObject.transform.parent;
            tmpSprite.transform.localPosition = background.gameObject.transform.localPosition;
            tmpSprite.transform.localScale = background.gameObject.transform.localScale;
            tmpSprite.transform.localRotation = background.gameObject.transform.localRotation;
            StartCoroutine(FadeOut(tmpSprite, 0.5f, true));
            TweenAlpha temp = TweenAlpha.Begin(background.gameObject, 0.5f, 1.0f);
            temp.from = 0.0f;
            temp.ResetToBeginning();
        }
        else
        {
            Destroy(tmpSprite);
        }
        blackBackground.gameObject.SetActive((!string.IsNullOrEmpty(atlasName) && atlasName != "-1") ? true : false);
        blackBackground.alpha = 1.0f;
    }
    /// <summary>
    /// With no image row the bust keeps its sprite and only its color changes. When the page type
    /// changed since the last record, the sprite name is blanked first, so the comparison below
    /// differs and the bust fades in even if the same image was shown before.
    /// </summary>
    private void ChangeRole(bool isShow, UISprite RoleSprite, UISprite RoleCloseEyeSprite, RoleImageDBF dbf, bool flip)
    {
        bool bNeedDelay = false;
        GameObject tmpSprite = null;
        if (dbf != null)
        {
            if (LastCurrentEventType != CurrentEventType)
                RoleSprite.spriteName = string.Empty;
            // A copy of the old bust is taken only if the slot has an atlas and its sprite differs
            // from the new one.
            if (null != RoleSprite.atlas)
            {
                if (RoleSprite.spriteName != dbf.SpriteBust)
                {
                    tmpSprite = Instantiate(RoleSprite.gameObject) as GameObject;
                }
            }
            else
            {
            }
            Utility.ChangeAtlasSprite(RoleSprite, dbf.AtlasBust, dbf.SpriteBust);
            // With no closed-eye sprite the overlay is cleared, so blinks show nothing; the
            // overlay starts hidden either way.
            if (string.IsNullOrEmpty(dbf.SpriteBustEyeClose))
                Utility.ChangeAtlasSprite(RoleCloseEyeSprite, null, null);
            else
                Utility.ChangeAtlasSprite(RoleCloseEyeSprite, dbf.AtlasBust, dbf.SpriteBustEyeClose);
            RoleCloseEyeSprite.gameObject.SetActive(false);
            if (bNeedDelay)
            {
                cooldown = 0.3f;

                StartCoroutine(FadeIn(RoleSprite.gameObject, cooldown, false));
            }
        }

        // The speaker is drawn in full white and the others at 0.2 gray.
        if (isShow)
        {
            RoleSprite.color = Color.white;
            RoleCloseEyeSprite.color = Color.white;
        }
        else
        {
            RoleSprite.color = new Color(0.2f, 0.2f, 0.2f);
            RoleCloseEyeSprite.color = new Color(0.2f, 0.2f, 0.2f);
        }

        // Only the left slot passes true.
        if (flip)
        {
            RoleSprite.flip = UIBasicSprite.Flip.Horizontally;
        }
        // The new bust fades in over 0.3 s while the copy, one depth above at the same position,
        // fades out and is destroyed. The 0.3 s cooldown also makes blink loops that start now
        // wait the fade out plus 1 s.
        if (null != tmpSprite)
        {
            cooldown = 0.3f;

            StartCoroutine(FadeIn(RoleSprite.gameObject, cooldown, false));

            tmpSprite.transform.parent = RoleSprite.gameObject.transform.parent;
            tmpSprite.transform.localPosition = RoleSprite.gameObject.transform.localPosition;
            tmpSprite.transform.localScale = Vector3.one;

            tmpSprite.GetComponent<UISprite>().depth++;
            StartCoroutine(FadeOut(tmpSprite, cooldown, true));
        }
    }
    private void ChangeLeftRole(bool isShow)
    {
        ChangeRole(isShow, leftRole, leftRoleCloseEye, LeftRoleImageDBF, true);
    }
    private void ChangeMiddleRole(bool isShow)
    {
        ChangeRole(isShow, middleRole, middleRoleCloseEye, MiddleRoleImageDBF, false);
    }
    private void ChangeRightRole(bool isShow)
    {
        ChangeRole(isShow, rightRole, rightRoleCloseEye, RightRoleImageDBF, false);
    }
    /// <summary>
    /// Maps the box and the type to an atlas sprite ID and applies it; for the first box it also
    /// switches between the _N and _S objects and starts their tweens. For instance, Shout on
    /// stringBackground4 applies 2006. Box 3 gets 0, the value Reset uses to clear sprites, and a
    /// type not listed also ends at 0.
    /// </summary>
    private void ChangeDialogueBox(UISprite stringBackground, StoryDefine.DIALOGUEBOX_TYPE type)
    {
        int typeID = 0;
        switch (type)
        {
            case StoryDefine.DIALOGUEBOX_TYPE.SameAsPrevious:
                return;
            case StoryDefine.DIALOGUEBOX_TYPE.Generally:
                // stringBackground1 resolves through the same DialogueBoxType that chose the box
                // the caller passed in, so the comparison matches it.
                if (stringBackground == stringBackground1)
                {
                    stringBackground1_N.gameObject.SetActive(true);
                    stringBackground1_S.gameObject.SetActive(false);
                    typeID = 2007;
                }
                else if (stringBackground == stringBackground2)
                    typeID = 2001;
                else if (stringBackground == stringBackground3)
                    typeID = 0;
                else if (stringBackground == stringBackground4)
                    typeID = 2002;
                break;
            // Think turns TweenPosition on and restarts TweenScale from its start; Shout below
            // restarts TweenPosition and turns TweenScale off.
            case StoryDefine.DIALOGUEBOX_TYPE.Think:
                if (stringBackground == stringBackground1)
                {
                    stringBackground1_N.gameObject.SetActive(false);
                    stringBackground1_S.gameObject.SetActive(true);
                    typeID = 2008;

                    TweenPosition tp_temp = stringBackground1_S.GetComponent<TweenPosition>();
                    if (null != tp_temp)
                    {
                        tp_temp.enabled = true;
                    }
                    TweenScale ts_temp = stringBackground1_S.GetComponent<TweenScale>();
                    if (null != ts_temp)
                    {
                        ts_temp.enabled = false;
                        ts_temp.ResetToBeginning();
                        ts_temp.PlayForward();
                    }
                }
                else if (stringBackground == stringBackground2)
                    typeID = 2003;
                else if (stringBackground == stringBackground3)
                    typeID = 0;
                else if (stringBackground == stringBackground4)
                    typeID = 2004;
                break;
            case StoryDefine.DIALOGUEBOX_TYPE.Shout:
                if (stringBackground == stringBackground1)
                {
                    stringBackground1_N.gameObject.SetActive(false);
                    stringBackground1_S.gameObject.SetActive(true);

                    TweenPosition tp_temp = stringBackground1_S.GetComponent<TweenPosition>();
                    if (null != tp_temp)
                    {
                        tp_temp.enabled = true;
                        tp_temp.ResetToBeginning();
                        tp_temp.PlayForward();
                    }
                    TweenScale ts_temp = stringBackground1_S.GetComponent<TweenScale>();
                    if (null != ts_temp)
                    {
                        ts_temp.enabled = false;
                    }
                    typeID = 2009;
                }
                else if (stringBackground == stringBackground2)
                    typeID = 2005;
                else if (stringBackground == stringBackground3)
                    typeID = 0;
                else if (stringBackground == stringBackground4)
                    typeID = 2006;
                break;
        }
        Utility.ChangeAtlasSprite(stringBackground, typeID);
    }
    /// <summary>
    /// Clears the head picture when there is no speaker, else shows the speaker's head sprite.
    /// </summary>
    private void ChangeHeadPicture(UISprite picture)
    {
        if (TalkRoleImageDBF == null)
        {
            Utility.ChangeAtlasSprite(picture, 0);
            return;
        }
        else
            Utility.ChangeAtlasSprite(picture, TalkRoleImageDBF.AtlasHead, TalkRoleImageDBF.SpriteHead);
    }
    /// <summary>
    /// With no speaker the name is string 3001 from GameDataDB; otherwise it is the role's RoleName
    /// string.
    /// </summary>
    private void ChangeName(UILabel name)
    {
        if (TalkRoleDBF == null)
            name.text = GameDataDB.GetString(3001);
        else
            name.text = GameDataDB.GetString(TalkRoleDBF.RoleName);
    }
    /// <summary>
    /// If a crossfade cooldown is running when the loop starts, it first waits cooldown plus 1 s,
    /// then the given time. The next loop starts before the blink, so the chain runs while the
    /// screen is visible and ends at the first check that finds it hidden. A slot with no image row
    /// skips the blink; otherwise its closed-eye overlay shows for 0.1 s.
    /// </summary>
    private IEnumerator WinkAndWaitForSecond(float time, int index)
    {
        if (isCooldown)
            yield return new WaitForSeconds(cooldown + 1.0f);

        yield return new WaitForSeconds(time);

        if (IsVisible())
        {
            GameObject eye = null;
            StartCoroutine(WinkAndWaitForSecond(UnityEngine.Random.Range(WinkTimeIntervalMin, WinkTimeIntervalMax), index));
            switch (index)
            {
                case 0:
                    if (LeftRoleImageDBF != null)
                        eye = leftRoleCloseEye.gameObject;
                    break;
                case 1:
                    if (MiddleRoleImageDBF != null)
                        eye = middleRoleCloseEye.gameObject;
                    break;
                case 2:
                    if (RightRoleImageDBF != null)
                        eye = rightRoleCloseEye.gameObject;
                    break;
            }
            if (null != eye)
            {
                eye.SetActive(true);
                yield return new WaitForSeconds(0.1f);
                eye.SetActive(false);
            }
        }
    }
    /// <summary>
    /// A finished clone still counts as running until the delayed destroy in TypeWriterEffectFinish
    /// removes it.
    /// </summary>
    public bool isFinishTypeWriteEffect()
    {
        TypewriterEffect[] target = base.gameObject.GetComponentsInChildren<TypewriterEffect>();
        if (target.Length > 0)
            return false;
        return true;
    }
    /// <summary>
    /// At 999 characters per second the line appears almost at once, and the normal finish path
    /// then removes the clone.
    /// </summary>
    public void speedUpTypeWriteEffect()
    {
        TypewriterEffect[] target = base.gameObject.GetComponentsInChildren<TypewriterEffect>();
        foreach (TypewriterEffect tar in target)
        {
            tar.charsPerSecond = 999;
        }
    }
    /// <summary>
    /// Only a fade out (from above to) releases LoadNextStory; the fade in from ProcessStory ends
    /// without effect.
    /// </summary>
    public void finishTweenAlpha()
    {
        if (ta.from > ta.to)
            isFinishEnd = true;
    }
    /// <summary>
    /// A null object or an empty name adds nothing.
    /// </summary>
    private void ExeSpecial(GameObject obj, string scriptName)
    {
        if (obj != null && !string.IsNullOrEmpty(scriptName))
        {
            obj.AddComponent(scriptName);
        }
    }
    /// <summary>
    /// Adds the named component to the first box when the record's DialogueBoxType is 3, and to
    /// each bust slot whose role ID is above 0; a null record or empty name is logged and nothing
    /// is added.
    /// </summary>
    private void ExeSpecial2(StoryDefine.StoryDBF dbf, string scriptName)
    {
        if (dbf == null)
        {
            Debug.LogError("ExeSpecial2 StoryDBF ==null");
            return;
        }
        if (string.IsNullOrEmpty(scriptName))
        {
            Debug.LogError("ExeSpecial2 scriptName ==null");
            return;
        }
        if (dbf.DialogueBoxType == 3)
            stringBackground1.gameObject.AddComponent(scriptName);
        if (dbf.LeftRole > 0)
            leftRole.gameObject.AddComponent(scriptName);
        if (dbf.MiddleRole > 0)
            middleRole.gameObject.AddComponent(scriptName);
        if (dbf.RightRole > 0)
            rightRole.gameObject.AddComponent(scriptName);
    }
    /// <summary>
    /// Waits waitTime, then until typing ends, then the rest of 3 s if waitTime was shorter, then 1
    /// s more. Example: a 1.2 s speech clip gives 1.2 s, the typing, 1.8 s and 1 s; a 5 s clip
    /// gives 5 s, the typing and 1 s. The handle is cleared before advancing so
    /// isAutoLoadNextStoryFinish reports true, and it advances through ManualLoadNextStory only
    /// when AutoPlay is on.
    /// </summary>
    private IEnumerator AutoLoadNextStory(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        while (!isFinishTypeWriteEffect())
            yield return null;

        float iMustWaitSeconds = 3.0f;
        if (iMustWaitSeconds > waitTime)
            yield return new WaitForSeconds(iMustWaitSeconds - waitTime);
        yield return new WaitForSeconds(1.0f);

        AutoLoadNextStoryHandle = null;
       
        if (AutoPlay)
            ManualLoadNextStory();
    }

    /// <summary>
    /// True when no auto-play wait is pending, which includes records without auto play.
    /// </summary>
    public bool isAutoLoadNextStoryFinish()
    {
        return AutoLoadNextStoryHandle == null;
    }

    /// <summary>
    /// Auto play flag of the record loaded last.
    /// </summary>
    public bool isDBFAutoPlay()
    {
        return DBFAutoPlay;
    }
    /// <summary>
    /// Set by each loaded record; Reset does not clear it.
    /// </summary>
    private bool DBFAutoPlay = false;
    /// <summary>
    /// Finish callback of each typewriter: its clone is destroyed 0.1 s later. After that
    /// isFinishTypeWriteEffect turns true and LateUpdate stops copying, leaving the visible label
    /// with the final trimmed text.
    /// </summary>
    public void TypeWriterEffectFinish()
    {
        Destroy(TypewriterEffect.current.gameObject, 0.1f);
    }

    /// <summary>
    /// Copies the running clone's typed text into its parent label every frame. The clone has no
    /// line limit, so its wrapped text can outgrow the parent's maxLineCount; the oldest lines are
    /// cut so the newest show, scrolling the text up as it grows.
    /// </summary>
    private void LateUpdate()
    {
        TypewriterEffect about = base.gameObject.GetComponentInChildren<TypewriterEffect>();
        if (null != about)
        {
            UILabel headLB = about.GetComponent<UILabel>();
            UILabel tailLB = about.transform.parent.GetComponent<UILabel>();
            if (null != headLB)
            {
                string result;
                if (headLB.Wrap(headLB.text, out result))
                {
                    // "\n\r" is listed first so that pair counts as a single break.
                    string[] strSplit = result.Split(new string[] { "\n\r", "\n", "\r" },StringSplitOptions.None);
                    int iWrapNum = strSplit.Length - tailLB.maxLineCount;
                    if (iWrapNum > 0)
                    {
                        // The first pass removes nothing, since the first line starts at index 0,
                        // hence the extra pass. Example: 5 wrapped lines and maxLineCount 3 give
                        // iWrapNum 2, raised to 3; the second and third passes drop the first two
                        // lines, and the last three lines remain.
                        iWrapNum += 1;
                        for (int i = 0; i < iWrapNum; ++i)
                        {
                            int index = result.IndexOf(strSplit[i]);
                            result = result.Remove(0, index);
                        }
                    }
                }
                tailLB.text = result;
            }
        }
    }

    /// <summary>
    /// Types str into content through a clone. The clone gets the TypewriterEffect, no line limit
    /// and a height that grows to hold the whole text; it sits on the label with zero offset and
    /// its own label disabled, so only the parent, fed by LateUpdate, is drawn. Existing
    /// typewriters are destroyed at once so LateUpdate and isFinishTypeWriteEffect see only the new
    /// one.
    /// </summary>
    private void SetTypewriterEffect(UILabel content, string str)
    {
        UILabel tmp = Instantiate(content) as UILabel;
        TypewriterEffect[] target = GetComponentsInChildren<TypewriterEffect>();
        foreach(TypewriterEffect tar in target)
        {
            DestroyImmediate(tar.gameObject);
        }
        TypewriterEffect temp = tmp.gameObject.AddComponent<TypewriterEffect>();
        temp.charsPerSecond = charsPerSecond;
        tmp.maxLineCount = 0;
        tmp.text = str;
        tmp.overflowMethod = UILabel.Overflow.ResizeHeight;
        tmp.transform.parent = content.transform;
        tmp.transform.localPosition = Vector3.zero;
        tmp.transform.localScale = Vector3.one;
        tmp.transform.localRotation = Quaternion.identity;
        tmp.enabled = false;
        temp.ResetToBeginning();
        // When typing ends, TypeWriterEffectFinish removes this clone.
        EventDelegate.Add(temp.onFinished, TypeWriterEffectFinish);
    }
}
