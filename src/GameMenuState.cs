/*
 * Runs the main menu: begin creates UIMain, wires the button clicks to a single OnClick
 * dispatcher, shows the menu and starts its music. The staff button appears only once
 * FinishTheGame is set, as EndingState does, and the purchase button only while the game is not
 * purchased. suspend detaches the clicks; resume reattaches them, fades the music back up and
 * rechecks the purchase state, since a purchase may have happened in between. end detaches the
 * clicks before deleting the GUI.
 */
using System.IO;
using UnityEngine;
using GameFramework;

public class GameMenuState : EOA4ScenesState
{
    private UIMain main;
    private string fileName;
	
    public GameMenuState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        Debug.Log("GameMenuState BEGIN");
		
        base.begin();

        main = gameApplication.guiManager.AddGUI<UIMain>(typeof(UIMain).Name, 0, true);
        
		gameApplication.guiManager.Initialize();

        connect();
        main.Show();
		
		AudioClip music = ResourceManager.Instance.GetMusic("m_Main");
		MusicControlSystem.PlayBackgroundMusic(music, true);
		
		//check staff btn
		main.buttonStaff.gameObject.SetActive(gameApplication.FinishTheGame);	
		DetectPurchaseButtonShow();		
	}
	
	
	void DetectPurchaseButtonShow()
	{
		bool isTheGamePurchased = gameApplication.GetPurchasedState();
		main.buttonPurchase.gameObject.SetActive(!isTheGamePurchased);		
	}

    /// <summary>
    /// Compares the clicked object with each button in turn; an object matching none of them does
    /// nothing.
    /// </summary>
    void OnClick(GameObject go)
    {
        if (main.buttonStaff.gameObject == go)
        {
            // The staff path re-checks FinishTheGame, then starts a three-second fade, plays the
            // staff movie, pushes StaffState and fades the music to 0 over half a second.
            if (gameApplication.FinishTheGame)
            {
                gameApplication.StartToFade(null, 1, 0, 3f, null);
                gameApplication.PlayMovie("staff");

                gameApplication.PushState("StaffState");
				MusicControlSystem.FadeBackgroundMusic(0, .5f);
            }
        }
        else if (main.buttonNewGame.gameObject == go)
        {
            gameApplication.SwitchState("NewGameState", false);
        }
        else if (main.buttonLoadGame.gameObject == go)
        {
            gameApplication.PushLoadState();
        }
        else if (main.buttonOption.gameObject == go)
        {
            gameApplication.PushState("SysSettingState");
            
        }
        else if (main.buttonQuitGame.gameObject == go)
        {
            gameApplication.Quit();
        }
		else if (main.buttonLocalization.gameObject == go)
		{
			gameApplication.PushState("LanguageState");
		}
		else if (main.buttonPurchase.gameObject == go)
		{
			gameApplication.BigMapAndMainMenuForward(InAppBillingCheckState.Enum_IABType.MainMenu);
		}
		else if(main.btnConsume.gameObject == go)
		{
			ConsumeEvent();
		}
		else if(main.btnlist.gameObject == go)
		{
			ListEvent();
		}
    }
	
	/// <summary>
	/// If IABObject exists, it is enabled and asked to query inventory, and its message is logged;
	/// if not, one is created and enabled but no query is made on this call. GameObject.Find sees
	/// only active objects, so an inactive one is not reused.
	/// </summary>
	private void ListEvent()
	{	
		Debug.Log("cccccccccccccccccccccccc");
	
		IAB iab;
		GameObject IABObject = GameObject.Find("IABObject");
		
		if(IABObject != null)
		{
			iab = IABObject.GetComponent<IAB>();
			iab.enabled = true;
			iab.IABqueryInventory();
			Debug.Log(iab.GetLabelMsg());
		}
		else
		{
			IABObject = new GameObject("IABObject");
			iab = IABObject.AddComponent<IAB>();
			iab.enabled = true;
		}
		
	}
	
	/// <summary>
	/// Like ListEvent, this reuses or creates IABObject, but here the consume request runs in both
	/// cases.
	/// </summary>
	private void ConsumeEvent()
	{
		Debug.Log("kkkkkkkkkkkkkkkkkkk");
		IAB iab;
		GameObject IABObject = GameObject.Find("IABObject");
		if(IABObject == null)
		{
			IABObject = new GameObject("IABObject");
			iab = IABObject.AddComponent<IAB>();
			iab.enabled = true;
		}
		else
		{
			iab = IABObject.GetComponent<IAB>();
			iab.enabled = true;
		}
		
		iab.IABconsumeProduct();
		Debug.Log(iab.GetLabelMsg());
	
		
	}

    /// <summary>
    /// Adds node ID 1 to the enabled nodes before calling BigMapAndMainMenuForward with the BigMap
    /// type.
    /// </summary>
    private void OnBigMap(GameObject go)
    {
        gameApplication.m_GameDataSystem.enableNodeID.Add(1);
        gameApplication.BigMapAndMainMenuForward(InAppBillingCheckState.Enum_IABType.BigMap);
    }

    private void OnTestQuest(GameObject go)
    {
        EOA4Application.instance.m_QuestSystem.m_finishQuestID = 1;
        gameApplication.BigMapAndMainMenuForward(InAppBillingCheckState.Enum_IABType.BigMap);
    }

    /// <summary>
    /// Clicks are detached before DeleteGUI, because disconnect dereferences main's buttons; main
    /// is nulled afterwards.
    /// </summary>
    public override void end()
    {
        disconnect();
		
        gameApplication.guiManager.DeleteGUI(typeof(UIMain).Name);
        main = null;
		
		MusicControlSystem.Fade_StopBackgroundMusic(.5f);
		
        Debug.Log("GameMenuState End");
    }

    public override void suspend()
    {
        disconnect();
    }

    public override void resume()
    {
		
        connect();
		
		MusicControlSystem.FadeBackgroundMusic(1, .5f);
		DetectPurchaseButtonShow();
    }

    void connect()
    {
        UIEventListener.Get(main.buttonStaff.gameObject).onClick += OnClick;
        UIEventListener.Get(main.buttonNewGame.gameObject).onClick += OnClick;
        UIEventListener.Get(main.buttonLoadGame.gameObject).onClick += OnClick;
        UIEventListener.Get(main.buttonOption.gameObject).onClick += OnClick;
        UIEventListener.Get(main.buttonLocalization.gameObject).onClick += OnClick;
        UIEventListener.Get(main.buttonPurchase.gameObject).onClick += OnClick;
        UIEventListener.Get(main.buttonQuitGame.gameObject).onClick += OnClick;
    }



    void disconnect()
    {
        UIEventListener.Get(main.buttonStaff.gameObject).onClick -= OnClick;
        UIEventListener.Get(main.buttonNewGame.gameObject).onClick -= OnClick;
        UIEventListener.Get(main.buttonLoadGame.gameObject).onClick -= OnClick;
        UIEventListener.Get(main.buttonOption.gameObject).onClick -= OnClick;
        UIEventListener.Get(main.buttonQuitGame.gameObject).onClick -= OnClick;
        UIEventListener.Get(main.buttonLocalization.gameObject).onClick -= OnClick;
        UIEventListener.Get(main.buttonPurchase.gameObject).onClick -= OnClick;
    }

    public override void update()
    {
        base.update();
    }

    /// <summary>
    /// File.Exists returns false for a null or empty path as well as for a missing file, so either
    /// case hides the staff button.
    /// </summary>
    private void CheckContinueButton()
    {
        
        fileName = main.GetLastSaveFile();
        if (!File.Exists(fileName))
        {
            main.buttonStaff.gameObject.SetActive(false);
        }
    }
}
