using UnityEngine;
using System;
using System.Collections.Generic;
using GameFramework;

/// <summary>
/// Runs the big world map: it builds the leader avatar on the current node, pans a shared move
/// object with keys or touch, and keeps the avatar, stage list and quest icons placed on screen.
/// Path animations from bigMapControl drive the avatar between nodes. Reaching a node picks that
/// node's quest and wires the stage button to a battle or a talk event. Menu buttons and hotkeys
/// push other states on top of this one.
/// </summary>
public class BigMapState : EOA4ScenesState
{
	/// <summary>
	/// In screen pixels; judgeFinger(bool) compares it with running totals that add the whole
	/// offset from the start point on every call, so a steady drag passes it within a few frames.
	/// </summary>
	private const float canWorkDistance = 50f; //兩根手指移動距離若小於此值則無操作

	/// <summary>
	/// These bound moveObject's localPosition x and z; update clamps both axes every frame while
	/// the avatar is not walking a path.
	/// </summary>
	private const float xMinLimit = -2.5f; //限制視角最大最小範圍
	private const float xMaxLimit = 2.2f; //限制視角最大最小範圍
	private const float zMinLimit = -3.3f; //限制視角最大最小範圍
	private const float zMaxLimit = 3.4f; //限制視角最大最小範圍

	/// <summary>
	/// The three GUI fields are created by guiManager in begin and set to null in end, so they are
	/// only valid between those two calls.
	/// </summary>
	private UIStageList stageList = null;
	private UIBigMapMenu bigMapMenu = null;
	private UIQuestIcon QuestIcon = null;
	/// <summary>
	/// Found in begin through the scene object named MapControl; it owns the nodes, paths, cameras
	/// and the moveObject that panning moves.
	/// </summary>
	private BigMapControl bigMapControl = null; 	//MapControl的程式 

	/// <summary>
	/// Destroyed and rebuilt by SetAvatar whenever the state begins or resumes.
	/// </summary>
	private GameObject avatar = null;				//控制的角色
	private UnitAnimation avatarAnimation = null;
	/// <summary>
	/// Added in local space after the list is projected onto the avatar's screen spot;
	/// OpenStageList also uses it as the list's starting local position.
	/// </summary>
	private Vector3 StageListOffset = new Vector3(200f, 90f, 0f); //就是guiStageList的偏移值
	/// <summary>
	/// Added after the main and sub quest icons are projected onto their nodes.
	/// </summary>
	private Vector3 IconOffSet = new Vector3(-75f, 75f, 0f); //就是改變icon的位置
	private Vector3 LoopLevelOffSet = new Vector3( 0f , -100f , 0f ); //白話檔的位置改變
	/// <summary>
	/// Keyed by ZoneDBFGUID and rebuilt by FindEnableNodes; GetNodeData, CheckMapQuestIcon and
	/// SetAvatar read from it.
	/// </summary>
	private Dictionary<int, Node> enableNodes = new Dictionary<int, Node> ();
	private List<MapPath> enablePaths = new List<MapPath> ();
	/// <summary>
	/// Set true by PlayPathStart and false by PlayPathEnd; while it is true, update makes the
	/// avatar follow moveObject and ignores panning input.
	/// </summary>
	public bool isMoving = false;
	public bool isShowPathing = false;
	/// <summary>
	/// When set to a direction these act like a held key in update; begin resets both to None.
	/// </summary>
	private Enum_MobileDirection curMobileDirectH = Enum_MobileDirection.None;
	private Enum_MobileDirection curMobileDirectV = Enum_MobileDirection.None;
	/// <summary>
	/// judgeFinger records a start point on a Began touch only while this is true, and a touch that
	/// ends sets it back to true.
	/// </summary>
	private bool startPosFlag = true;
	private Vector2 startFingerPos;

	private float forwardMoveSpeedFactor = 20f;
	private float rightMoveSpeedFactor = 20f;
	private Vector3 avatarScale = new Vector3 ( 3f , 3f , 3f );

	private bool bUseMove = false;
	/// <summary>
	/// Running totals for judgeFinger(bool), cleared when the touch ends.
	/// </summary>
	private float TotalxMoveDistance = 0 ; 
	private float TotalyMoveDistance = 0 ; 
	/// <summary>
	/// Per-axis latches: once a drag passes bound on an axis, that axis keeps panning until the
	/// finger lifts, even through slow frames.
	/// </summary>
	private bool bMoveY = false;
	private bool bMoveX = false;
	/// <summary>
	/// Threshold in pixels for a single frame's delta or for the summed deltas before an axis
	/// latches.
	/// </summary>
	private float bound = 8f;
	private float sumX = 0f;  //手指在右左方向的總移動距離
	private float sumY = 0f; //手指在上下方向的總移動距離


	public BigMapState (string name, string sceneName, GameApplication gameApplication) : base(name, sceneName, gameApplication)
	{
	}

	/// <summary>
	/// Order matters here: the enabled paths and nodes are found before SetAvatar, which looks up
	/// nowNodeID in enableNodes, and the current node is set only after the avatar stands on it.
	/// </summary>
	public override void begin ()
	{
		// The banner shows unless the game reports a purchase; resume repeats the same check.
		if(!gameApplication.GetPurchasedState())
		{
			AdBanner.ins.ShowBanner();
		}
		else
		{
			AdBanner.ins.HideBanner();
		}
		Debug.Log ("BigMapState BEGIN");
		base.begin ();

		isMoving = false;
		bUseMove = false;
		curMobileDirectH = Enum_MobileDirection.None;
		curMobileDirectV = Enum_MobileDirection.None;
		startPosFlag = true;

		bigMapControl = GameObject.Find ("MapControl").GetComponent<BigMapControl> ();

		//加入GUI
		stageList = gameApplication.guiManager.AddGUI<UIStageList> (typeof(UIStageList).Name);
		QuestIcon = gameApplication.guiManager.AddGUI<UIQuestIcon> (typeof(UIQuestIcon).Name);
		bigMapMenu = gameApplication.guiManager.AddGUI<UIBigMapMenu> (typeof(UIBigMapMenu).Name);

		// Runs once all three GUIs are added, so each of them is initialized.
		gameApplication.guiManager.Initialize ();

		FindEnablePaths ();
		FindEnableNodes ();
		SetAvatar ();
	
		//設定相機路線終點
		bigMapControl.SetCameraPathTarget(bigMapControl.moveObject);
		//設定現在的node
		bigMapControl.SetNowNode (avatar.transform.position);

		//註冊路徑結束的委派
		foreach (MapPath path in bigMapControl.allPaths) 			
		{
			// bigMapControl's handler is added before this state's PlayPathEnd, so it runs first
			// on each finished segment, before PlayPathEnd compares nowMoveCount with
			// allMoveCount.
			path.cpBezierAnimator.AnimationFinished += bigMapControl.PlayPathEnd;
			path.cpBezierAnimator.AnimationFinished += PlayPathEnd;
			path.cpBezierAnimator.AnimationStarted += PlayPathStart;
		}

		// Enables bigMapControl and hooks the menu buttons; end, suspend and PlayPathStart undo
		// this through RemoveCallBack.
		AddCallBack ();

	

		Debug.Log ("目前剛完成的QuestID:" + gameApplication.m_QuestSystem.m_finishQuestID);

		// A nonzero finished quest ID pushes the drama state at once, so the stage list and quest
		// icons are opened later by resume instead of here.
		if (gameApplication.m_QuestSystem.m_finishQuestID != 0) 
		{
			gameApplication.PushState ("QFSM_FinishQuestDrama");
		} else 
		{
			OpenStageList ();
			CheckMapQuestIcon ();
		}

		OpenBigMapMenu ();



		//播放music

		AudioClip music =  ResourceManager.Instance.GetMusic ("m_event_tenderness" , true);
		MusicControlSystem.Fade_PlayBackgroundMusic (music, 1f,true);
		
		// Records this state's name in the game data under currentState.
		gameApplication.m_GameDataSystem.currentState = "BigMapState";


		AudioClip music1 = ResourceManager.Instance.GetMusic ( "m_BigMap" , true );
		MusicControlSystem.PlayBackgroundMusic (music1 , true);

		// The army button is shown only when EnableArmyUI is set; resume applies the same rule.
		bigMapMenu.buttonArmy.gameObject.SetActive(gameApplication.m_GameDataSystem.EnableArmyUI);
		
	}

	/// <summary>
	/// Reverses begin: the same three path delegates are removed, and RemoveCallBack runs while
	/// bigMapMenu still exists because it reaches into its buttons.
	/// </summary>
	public override void end ()
	{
		AdBanner.ins.HideBanner();
		//刪除註冊路徑結束的委派
		foreach (MapPath path in bigMapControl.allPaths) 
		{
			path.cpBezierAnimator.AnimationFinished -= bigMapControl.PlayPathEnd;
			path.cpBezierAnimator.AnimationFinished -= PlayPathEnd;
			path.cpBezierAnimator.AnimationStarted -= PlayPathStart;
		}
	
		//移除掉事件
		RemoveCallBack ();


		//刪除掉gui UI
		gameApplication.guiManager.DeleteGUI(typeof(UIStageList).Name);
		gameApplication.guiManager.DeleteGUI(typeof(UIBigMapMenu).Name);
		gameApplication.guiManager.DeleteGUI(typeof(UIQuestIcon).Name);
		// Cleared so nothing keeps references to the deleted GUIs.
		stageList = null;
		bigMapMenu = null;
		QuestIcon = null;

		Debug.Log ("BigMapState End");
	}

	/// <summary>
	/// Called when another state is pushed on top; the UI is hidden and buttons unhooked, but the
	/// path delegates stay subscribed until end.
	/// </summary>
	public override void suspend ()
	{
		AdBanner.ins.HideBanner();
		stageList.Hide ();
		bigMapMenu.Hide ();
		QuestIcon.Hide ();
		RemoveCallBack ();
	}

	/// <summary>
	/// Rebuilds what suspend took down and reloads the avatar, since the leader may have changed in
	/// the pushed state.
	/// </summary>
	public override void resume ()
	{
		if(!gameApplication.GetPurchasedState())
		{
			AdBanner.ins.ShowBanner();
		}
		else
		{
			AdBanner.ins.HideBanner();
		}
		Debug.Log ("resume");

		//新增Node的時候
		if (gameApplication.m_GameDataSystem.newNodePair.Count > 0)
		{
			// With pending new node pairs this returns before anything is restored, so the UI
			// stays hidden and the buttons stay unhooked.
			return;
		}

		if (!bigMapMenu.gameObject.activeSelf)
			bigMapMenu.gameObject.SetActive (true);

		bigMapMenu.HideDarkPanel();
		// SetAvatar runs before the node dictionary is rebuilt, so it finds nowNodeID in the
		// dictionary built by begin or by the last resume.
		SetAvatar ();
		FindEnablePaths ();
		FindEnableNodes ();
		CheckMapQuestIcon ();
		OpenStageList ();
		OpenBigMapMenu ();
		AddCallBack ();

		//播放music

		AudioClip music = ResourceManager.Instance.GetMusic ( "m_BigMap" , true );
		MusicControlSystem.PlayBackgroundMusic (music , true);

		bigMapMenu.buttonArmy.gameObject.SetActive(gameApplication.m_GameDataSystem.EnableArmyUI);
	}

	/// <summary>
	/// Runs once per frame: it moves the avatar or pans the map, handles hotkeys, then places the
	/// stage list and quest icons over the map.
	/// </summary>
	public override void update ()
	{
		base.update();  //確保離開手機電源後再回來不卡住
		if (!isPlaying)
			return;

		// While a path animation plays, only position and yaw are copied from moveObject, so the
		// avatar stays upright.
		if (isMoving) 
		{
			if (avatar != null && bigMapControl.moveObject != null) {
				avatar.transform.position = bigMapControl.moveObject.transform.position; 
				avatar.transform.eulerAngles = new Vector3 (0, bigMapControl.moveObject.transform.eulerAngles.y, 0);
			}
		}
		else
		{
			// Touch panning runs only with one finger down; MovebyGoogleMode checks the same count
			// again.
			if (Input.touchCount == 1) 
			{
				MovebyGoogleMode ();
			}

			//按鍵控制
			if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.UpArrow) || curMobileDirectV == Enum_MobileDirection.UP) {
				// A key applies when no finger is down, or when the first touch moved this frame.
				// W moves moveObject toward negative z and S toward positive z, so the map scrolls
				// against the key.
				if (Input.touchCount == 0 || Input.GetTouch (0).phase == TouchPhase.Moved) {
					Vector3 forward = new Vector3 (0, 0, -bigMapControl.speed);
					bigMapControl.moveObject.transform.localPosition += forward * Time.deltaTime;
				}
			}
			if (Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow) || curMobileDirectV == Enum_MobileDirection.DOWN) {
				if (Input.touchCount == 0 || Input.GetTouch (0).phase == TouchPhase.Moved) {
					
					Vector3 back = new Vector3 (0, 0, bigMapControl.speed);
					bigMapControl.moveObject.transform.localPosition += back * Time.deltaTime;
				}
			}
			if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow) || curMobileDirectH == Enum_MobileDirection.LEFT) {
				if (Input.touchCount == 0 || Input.GetTouch (0).phase == TouchPhase.Moved) {
					// A moves toward positive x and D toward negative x, mirroring the W and S
					// handling.
					Vector3 left = new Vector3 (bigMapControl.speed, 0, 0);
					bigMapControl.moveObject.transform.localPosition += left * Time.deltaTime;
				}
			}

			if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow) || curMobileDirectH == Enum_MobileDirection.RIGHT) {
				if (Input.touchCount == 0 || Input.GetTouch (0).phase == TouchPhase.Moved) {
					Vector3 right = new Vector3 (-bigMapControl.speed, 0, 0);
					bigMapControl.moveObject.transform.localPosition += right * Time.deltaTime;
				}
			}

			// The else-if chain handles at most one hotkey per frame, and each fires on the frame
			// its key is released.
			if (Input.GetKeyUp (KeyCode.Tab)) {
				ChangeLeaderByOrder ();
			}
			//F1按下
			else if (Input.GetKeyUp (KeyCode.F1)) {
				// F1 opens the army view only while its button is active in the hierarchy, which
				// follows EnableArmyUI.
				if ( bigMapMenu.buttonArmy.gameObject.activeInHierarchy ) 
				{
					OnButtonArmyClick(null);
				}
			}
			//F2按下
			else if (Input.GetKeyUp (KeyCode.F2)) {
				OnButtonGuideClick (null);
			}
			else if (Input.GetKeyUp (KeyCode.Escape)) {
				ButtonOptionsOnClick (null);
				// Resets input after the options state is pushed, so the same Escape is not read
				// again this frame.
				Input.ResetInputAxes();
			}

			//限制移動範圍

			float positionX = Mathf.Clamp(bigMapControl.moveObject.transform.localPosition.x , xMinLimit, xMaxLimit);
			float positionZ = Mathf.Clamp(bigMapControl.moveObject.transform.localPosition.z , zMinLimit, zMaxLimit);
			bigMapControl.moveObject.transform.localPosition = new Vector3( positionX , bigMapControl.moveObject.transform.localPosition.y , positionZ );
		}

		// Keeps the stage list over the avatar: the map camera gives the avatar's screen point,
		// the UI camera under the list's root turns it back into a world point, z is flattened to
		// 0, and the offset is added.
		if (stageList.IsVisible ()) 
		{

			// 把用 3 D camera render地圖當成螢幕平面 , 來找點投影到平面的點在 3 D 空間中摺à¯應到的點
			Vector3 pos2D =  bigMapControl.mainCamera.WorldToScreenPoint(avatar.transform.position);
			Vector3 pos3D = stageList.transform.root.GetComponentInChildren<Camera> ().ScreenToWorldPoint (pos2D);

			//設定z
			pos3D.z = 0;
			//設定new Position
			stageList.transform.position = pos3D;
			stageList.transform.localPosition += StageListOffset;
		}


		// Icons are repositioned every frame, so they follow their nodes while the map pans.
		SetQuestIconPosition ( QuestIcon.MainQuestList , IconOffSet );
		SetQuestIconPosition ( QuestIcon.SubQuestList , IconOffSet );
		SetLoopQuestLevelPosition ( QuestIcon.LoopQuestList );
	}

	/// <summary>
	/// Returns null for any node that is not enabled, which covers any GUID not in enableNodes.
	/// </summary>
	private Node GetNodeData(int NodeGUID)
	{
		if (enableNodes.ContainsKey (NodeGUID))
			return enableNodes [NodeGUID];

		return null;
	}


	//手機上滑動
	private void MovebyGoogleMode()
	{
		if ( Input.touchCount == 1 )
		{
			//只有一根手指滑動時人物才會移動
			if ( Input.GetTouch(0).phase == TouchPhase.Moved )
			{
				// deltaPos is this frame's finger movement in pixels.
				var deltaPos = Input.GetTouch(0).deltaPosition;
				var vector = Vector3.zero;

				float divF = 10f;
				float divR = 15f;
				// Latching: with bound 8, y deltas of 3, 3 and 3 sum to 3, 6 and 9, so y latches
				// on the third frame. After that sumY holds only the current frame's absolute
				// delta.
				if (Mathf.Abs (deltaPos.y) > bound || bMoveY ) 
				{
					bMoveY = true;
					sumY = Mathf.Abs (deltaPos.y);
				}
				else
				{
					sumY += Mathf.Abs (deltaPos.y);
					if (sumY > (bound))
						bMoveY = true;
				}
				if (Mathf.Abs (deltaPos.x) > bound || bMoveX ) 
				{
					bMoveX = true;
					sumX = Mathf.Abs (deltaPos.x);
				}
				else
				{
					sumX += Mathf.Abs (deltaPos.x);
					if (sumX > (bound))
						bMoveX = true;
				}

				
				if (bMoveY) 
				{					
					// Speed grows with the finger's speed: a dy of 30 with deltaTime 0.02 gives 20
					// × 0.02 × (30 / 10) = 1.2 units along the sign of dy. The x axis divides by
					// 15 instead.
					vector += Vector3.forward * Mathf.Sign (deltaPos.y) * this.forwardMoveSpeedFactor * Time.deltaTime *(sumY / divF);
				}

				if (bMoveX) 
				{
					vector += Vector3.right * Mathf.Sign (deltaPos.x) * this.rightMoveSpeedFactor * Time.deltaTime * (sumX / divR) ;
				}


				bigMapControl.moveObject.transform.localPosition += vector ;
			}
		}

		// Lifting the finger clears both latches and sums, so the next drag has to pass bound
		// again.
		if (Input.GetTouch (0).phase == TouchPhase.Ended) {
			bMoveX = false;
			bMoveY = false;
			sumX = 0;
			sumY = 0;
		}

	}

	//判斷指頭方向
	private Enum_MobileDirection judgeFinger ( bool bVertical )
	{
		//起始點
		if (Input.GetTouch (0).phase == TouchPhase.Began && startPosFlag) 
		{
			startFingerPos = Input.GetTouch (0).position;
			//判斷第一個超過指定的距離要設定方向
			startPosFlag = false;
		}

		//最後一點
		if (Input.GetTouch (0).phase == TouchPhase.Ended) {
			TotalxMoveDistance = 0f; //最後把總距離歸零
			TotalyMoveDistance = 0f;
			startPosFlag = true;
			return Enum_MobileDirection.None;
		}
		
		Vector2 nowPos = Input.GetTouch (0).position;
		//移動的總距離
		float xMoveDistance = Mathf.Abs (nowPos.x - startFingerPos.x);
		float yMoveDistance = Mathf.Abs (nowPos.y - startFingerPos.y);

		//總距離
		TotalxMoveDistance += xMoveDistance;
		TotalyMoveDistance += yMoveDistance;


		if (!bVertical) 
		{
			if (TotalxMoveDistance > canWorkDistance) 
			{
				// A difference of exactly 1 or less counts as LEFT, so a finger that hasn't moved
				// still reports LEFT once the total is past the threshold; the vertical branch
				// does the same with DOWN.
				if (nowPos.x - startFingerPos.x > 1) 
				{
					return Enum_MobileDirection.RIGHT;
				} else 
				{
					return Enum_MobileDirection.LEFT;
				}
			}
		}
		else
		{
			if (TotalyMoveDistance > canWorkDistance) 
			{
				if (nowPos.y - startFingerPos.y > 1) 
				{
					return Enum_MobileDirection.UP;
				} else 
				{
					return Enum_MobileDirection.DOWN;
				}
			}
		}
	


		return Enum_MobileDirection.None;
	}

	//判斷指頭方向
	private Enum_MobileDirection judgeFinger ()
	{
		//起始點
		if (Input.GetTouch (0).phase == TouchPhase.Began && startPosFlag) 
		{
			startFingerPos = Input.GetTouch (0).position;
			//判斷第一個超過指定的距離要設定方向
			startPosFlag = false;
		}

		//最後一點
		if (Input.GetTouch (0).phase == TouchPhase.Ended) {
			startPosFlag = true;
			return Enum_MobileDirection.None;
		}
		
		Vector2 nowPos = Input.GetTouch (0).position;
		//移動的總距離
		float xMoveDistance = Mathf.Abs (nowPos.x - startFingerPos.x);
		float yMoveDistance = Mathf.Abs (nowPos.y - startFingerPos.y);

		if (xMoveDistance > yMoveDistance) {
			if (nowPos.x - startFingerPos.x > 1) {
				return Enum_MobileDirection.RIGHT;
			} else {
				return Enum_MobileDirection.LEFT;
			}
		} else {
			if (nowPos.y - startFingerPos.y > 1) {
				return Enum_MobileDirection.UP;
			} else {
				return Enum_MobileDirection.DOWN;
			}
		}
	}

	//找出可以使用的路徑
	public void FindEnablePaths()
	{
		enablePaths.Clear ();

		foreach (MapPath path in bigMapControl.allPaths) 
		{
			//只打開起點和終點deenable nodeID
			if (gameApplication.m_GameDataSystem.enableNodeID.Contains (path.begin.ZoneDBFGUID) &&
				gameApplication.m_GameDataSystem.enableNodeID.Contains (path.end.ZoneDBFGUID)) {
				// The list was cleared above, so this guard only matters if allPaths holds the
				// same path twice.
				if ( !enablePaths.Contains ( path )  )
					enablePaths.Add (path);
				path.gameObject.SetActive (true);
			} 
			else 
			{
				path.gameObject.SetActive (false);
			}
		}

	}

	//找出可以使用的結點
	public void FindEnableNodes()
	{

		enableNodes.Clear ();

		foreach (Node node in bigMapControl.allNodes) 
		{
			if (gameApplication.m_GameDataSystem.enableNodeID.Contains (node.ZoneDBFGUID))
			{
				//enableNodes的dictionary無此node就加
				if (!enableNodes.ContainsKey (node.ZoneDBFGUID))
				{
					enableNodes.Add (node.ZoneDBFGUID, node);
				}
				else
				{
					enableNodes[node.ZoneDBFGUID] = node;
				}



				node.gameObject.SetActive (true);
			} 
			else
			{
				node.gameObject.SetActive (false);
			}
		}
	}

	//檢查地圖交辦圖標

	private void CheckMapQuestIcon()
	{
		Debug.Log ( "CheckMapQuestIcon" );
		// Old icons are hidden first, so only quests still valid after this pass keep an icon.
		QuestIcon.HideIcon();
		//用可以使用的任務來判斷判斷
		foreach (int questID in gameApplication.m_QuestSystem.nowQuestList) 
		{
			//GetData
			QuestDBF questDbf = GameDataDB.QuestDB.GetData (questID);
			// An icon is shown only when the quest's finish zone is an enabled node and
			// IsRightLeader accepts the current leader.
			if (questDbf != null && enableNodes.ContainsKey ( questDbf.FinishZone ) )
			{
				//只有主角要判斷其他交辦角色是否是存在在角色隊列裡
				if ( IsRightLeader (questDbf) )
					QuestIcon.ShowQuestIcon ( questDbf.Type , questDbf.FinishZone );
			}
		}
		QuestIcon.Show ();
	}

	public void OpenStageList()
	{
		Debug.Log ("OpenStageList");
		//設定stageList的位置


		stageList.transform.localPosition = StageListOffset;

	
		//從nguiStageList取得QuestID並設定btn的內容

		
		ZoneDBF zoneDbf = GameDataDB.ZoneDB.GetData (EOA4Application.instance.m_GameDataSystem.nowNodeID);
		if (zoneDbf != null) 
		{
			bigMapMenu.SetZoneMap (zoneDbf.ZoneName); 
		}

		SetStageData ();

		//開啟stageList
		stageList.Show ();
	}

	private void SetStageData()
	{
		Debug.Log ("setStageListData");
		// QuestID is assigned before SetQuestEvent, because SetQuestEvent reads it back.
		stageList.QuestID = GetQuestID ();
		SetQuestEvent ();
	}

	//找出該滬的
	private int GetQuestID()
	{
		// Reset to 0 so the three guards below pass. The order is main (including chapter change),
		// then sub, then loop. Within a group, the first quest in nowQuestList order that passes
		// IsRightLeader wins, and 0 means none.
		stageList.QuestID = 0;

		List<int> MainQuest = new List<int>();
		List<int> SubQuest = new List<int>();
		List<int> LoopQuest = new List<int> ();
		//判斷MainQuest (只有一個必允許執行)
		foreach (int questID in gameApplication.m_QuestSystem.nowQuestList) 
		{
			//GetData
			QuestDBF questDbf = GameDataDB.QuestDB.GetData (questID);
			// Only quests that finish at the current node are considered.
			if (questDbf != null && gameApplication.m_GameDataSystem.nowNodeID == questDbf.FinishZone) 
			{
				if ( questDbf.Type == QuestDBF.MissionType.TYPE_MAIN_STORY || questDbf.Type == QuestDBF.MissionType.TYPE_ChangeChapter_STORY  )
					MainQuest.Add ( questID );
				else if ( questDbf.Type == QuestDBF.MissionType.TYPE_SUB_STORY )
					SubQuest.Add ( questID );
				else if ( questDbf.Type == QuestDBF.MissionType.TYPE_LOOP )
					LoopQuest.Add ( questID );
			}
		}

		if ( stageList.QuestID == 0 && MainQuest.Count != 0 )
		{

			foreach ( int ques in MainQuest )
			{
				QuestDBF questDbf = GameDataDB.QuestDB.GetData (ques);
				if ( questDbf != null && IsRightLeader(questDbf) )
					return ques;
			}
		}

		//判斷SubQuest (要判斷交辦人設定和NPC舊狀況)

		if ( stageList.QuestID == 0 && SubQuest.Count != 0 )
		{
			
			foreach ( int ques in SubQuest )
			{
				QuestDBF questDbf = GameDataDB.QuestDB.GetData (ques);
				if ( questDbf != null && IsRightLeader(questDbf) )
					return ques;
			}
		}
		//判斷LoopQuest (只有一個必允許執行)
		if ( stageList.QuestID == 0 && LoopQuest.Count != 0 )
		{
			
			foreach ( int ques in LoopQuest )
			{
				QuestDBF questDbf = GameDataDB.QuestDB.GetData (ques);
				if ( questDbf != null && IsRightLeader(questDbf) )
					return ques;
			}
		}
		return 0;
	}

	/// <summary>
	/// A quest with a finish stage wires the button to a battle and stores the QuestDBF in
	/// userData. Otherwise the button goes to a talk event and userData holds the GUID as an int.
	/// The handlers cast userData to match, and = replaces any earlier handler.
	/// </summary>
	private void SetQuestEvent()
	{				
		QuestDBF questDbf = GameDataDB.QuestDB.GetData (stageList.QuestID);
		if (questDbf != null) 
		{
			if (questDbf.FinishStage != 0) 
			{
				UIEventListener.Get (stageList.StageButtons.gameObject).onClick = OnGotoStage;
				stageList.StageButtons.nguiButton.userData = questDbf;
			} 
			else
			{
				UIEventListener.Get (stageList.StageButtons.gameObject).onClick = OnPlayTalkEvent;
				stageList.StageButtons.nguiButton.userData = questDbf.GUID;
			}
				
		}

	}
		
	//========Call Back=================
	private void AddCallBack()
	{
		
		bigMapControl.enabled = true;
		UIEventListener.Get(bigMapMenu.buttonOptions.gameObject).onClick +=  ButtonOptionsOnClick;
		UIEventListener.Get(bigMapMenu.buttonReturn.gameObject).onClick +=  ButtonCameraReturn;
		UIEventListener.Get(bigMapMenu.buttonArmy.gameObject).onClick +=  OnButtonArmyClick ;
		UIEventListener.Get(bigMapMenu.buttonGuide.gameObject).onClick +=  OnButtonGuideClick ;
	}

	private void RemoveCallBack()
	{
		bigMapControl.enabled = false;
		UIEventListener.Get(bigMapMenu.buttonOptions.gameObject).onClick -=  ButtonOptionsOnClick;
		UIEventListener.Get(bigMapMenu.buttonReturn.gameObject).onClick -=  ButtonCameraReturn;
		UIEventListener.Get(bigMapMenu.buttonArmy.gameObject).onClick -=  OnButtonArmyClick ;
		UIEventListener.Get(bigMapMenu.buttonGuide.gameObject).onClick -=  OnButtonGuideClick ;
	}

	//角色移動開始到結束
	private void PlayPathStart()
	{
		iTween.Stop(avatar);
		//should begin movement
		if(bigMapControl.nowMoveCount == 0)
		{
			// Buttons are unhooked and the list hidden for the walk; PlayPathEnd restores them.
			avatarAnimation.PlayMove();
			isMoving = true;
			//removecallback
			RemoveCallBack();

			Debug.Log("playPathStart");

			stageList.Hide();
		}

	}

	private void PlayPathEnd()
	{
		Debug.Log("playPathEnd");

		//should end movement
		if(bigMapControl.nowMoveCount == bigMapControl.allMoveCount)
		{		

			avatarAnimation.PlayIdle();
			isMoving = false; 

			AddCallBack();


			// The current node is taken from the avatar's final position, and nowNodeID changes
			// only if a node is found there.
			bigMapControl.SetNowNode(avatar.transform.position);

			Node nowNodeID = bigMapControl.GetNowNode();
			if (nowNodeID != null) 
			{
				gameApplication.m_GameDataSystem.nowNodeID = nowNodeID.ZoneDBFGUID;
			}

			OpenStageList();

			// Turns the avatar back to zero rotation at 180 degrees per second.
			iTween.RotateTo (avatar, iTween.Hash ( "rotation" , Vector3.zero , "speed" , 180 ) );
		}
	}

	//進入區域劇情
	void OnGotoZoneStage ( GameObject go  )
	{
		Debug.Log("OnGotoZoneStage");
		//取得NOW NODE ID
		ZoneDBF zoneDbf = GameDataDB.ZoneDB.GetData ( EOA4Application.instance.m_GameDataSystem.nowNodeID );

		if (zoneDbf != null) 
		{
			gameApplication.ChangeStageStateByLoading (zoneDbf.Stage , 0 );
		}
	}
	//進入任務內的戰鬥
	public void OnGotoStage( GameObject gameObject  )
	{
		// userData holds the QuestDBF that SetQuestEvent stored for battle quests.
		UIStageButton uiStageButton = gameObject.GetComponentInChildren<UIStageButton>();
		QuestDBF questDbf = (QuestDBF)uiStageButton.nguiButton.userData;

		//保存存檔
		gameApplication.m_SaveloadSystem.Save (gameApplication.m_SaveloadSystem.GetBackupSaveFileName ());

		gameApplication.ChangeStageStateByLoading (  questDbf.FinishStage , questDbf.GUID  );
	}

	public void OnPlayTalkEvent ( GameObject gameObject )
	{
		UIStageButton uiStageButton = gameObject.GetComponentInChildren<UIStageButton>();

		//把GUID存在questSystem記錄用
		gameApplication.m_QuestSystem.m_finishQuestID = (int)uiStageButton.nguiButton.userData;


		GotoQuestDrama ();
	}

	//指標選項按下
	private void ButtonOptionsOnClick (GameObject go)
	{
		Debug.Log ("ButtonOptionsOnClick");

		// Dims the map at depth 10 and tells the options state not to offer the return-to-map
		// choice before pushing it.
		bigMapMenu.ShowDarkPanel ();
		bigMapMenu.DarkPanelChangeDepth (10);
		( gameApplication.GetGameStateByName ( "SysOptionState") as SystemOptionState ).ShowGotoBigMap = false;
		gameApplication.PushState ( "SysOptionState" );
	}

	//回復到角色視角
	private void ButtonCameraReturn (GameObject go)
	{
		Debug.Log( "ButtonCameraReturn" );
		//UI的按鈕回到角色的x z軸
		Vector3 bigmappos = new Vector3(avatar.transform.position.x, 0.0f, avatar.transform.position.z);
		//移動地圖
		TweenPosition.Begin(bigMapControl.moveObject, 1.0f, bigmappos/10);
	}

	public void OpenBigMapMenu()
	{
		bigMapMenu.Show ();
	}

	
	private void OnButtonArmyClick (GameObject go)
	{
		Debug.Log ("OnButtonArmyClick ");

		gameApplication.PushState ( "ArmyInfoState" );
	}

	private void OnButtonGuideClick (GameObject go)
	{
		Debug.Log ("OnButtonGuideClick ");
		// The menu is hidden while the guide state is on top; resume reactivates it.
		bigMapMenu.gameObject.SetActive(false);
		gameApplication.PushState ( "GuideState" );
	}

	/// <summary>
	/// Rebuilds the leader's avatar. A previous avatar's position is kept so it doesn't jump,
	/// except when that position is exactly zero, which counts as none.
	/// </summary>
	private void SetAvatar()
	{

		Vector3 existAvatarPosition = Vector3.zero; //重新存在舊位置 這樣就不會閃爍
		if (avatar != null) {
			existAvatarPosition = avatar.transform.position;
			GameObject.DestroyImmediate (avatar);
		}

		var roleData = gameApplication.m_GameDataSystem.GetLeaderRole();

		avatar = Avatar.GenerateAvatar(roleData.roleGUID , roleData.armyGUID );

		// UnitAnimation is added here and is what PlayPathStart and PlayPathEnd call.
		avatarAnimation = avatar.AddComponent<UnitAnimation>();
		//設定初始位置再node上
		Debug.Log ( "gameApplication.m_GameDataSystem.nowNodeID:" + gameApplication.m_GameDataSystem.nowNodeID );
		Node beginNode = GetNodeData ( gameApplication.m_GameDataSystem.nowNodeID );
		// moveObject sits 1.75 below and 1.75 toward positive z from the node, so a node at (1, 2,
		// 3) gives (1, 0.25, 4.75). beginNode must be an enabled node.
		bigMapControl.moveObject.transform.position = new Vector3 ( beginNode.transform.position.x , beginNode.transform.position.y -1.75f , beginNode.transform.position.z + 1.75f ); 
		if (existAvatarPosition == Vector3.zero) {
			avatar.transform.position = bigMapControl.moveObject.transform.position;
		} 
		else {
			avatar.transform.position = existAvatarPosition;
		}

		//設定人物的大小
		avatar.transform.localScale = avatarScale;
	}

	/// <summary>
	/// Pushes the drama state; it runs while m_finishQuestID is set.
	/// </summary>
	private void GotoQuestDrama()
	{
		//先顯示過場動畫 在進入下一步的switch判斷
		gameApplication.PushState ("QFSM_FinishQuestDrama");
	}

	//手機移動世界
	private void SetQuestIconPosition (Dictionary<int, GameObject> questList , Vector3 offsetPos )
	{
		if (questList == null)
			return;

		foreach (int questID in questList.Keys) 
		{
			
			//郜用Node的位置去求出投影點
			Camera uiCamera = questList[questID].transform.root.GetComponentInChildren<Camera> ();
			Node node = bigMapControl.FindNode ( questID );
			if ( node == null )
				continue;
			// 把用 3 D camera render地圖當成螢幕平面 , 來找點投影到平面的點在 3 D 空間中摺à¯應到的點
			Vector3 pos2D = bigMapControl.mainCamera.WorldToScreenPoint(node.transform.position);


			Vector3 pos3D = uiCamera.ScreenToWorldPoint( pos2D );

			//設定z
			pos3D.z = 0;
			//設定new Position
			questList[questID].transform.position = pos3D;
			questList[questID].transform.localPosition += offsetPos;
		}
	}

	//手機移動世界
	private void SetLoopQuestLevelPosition (Dictionary<int, GameObject> questList )
	{
		if (questList == null)
			return;

		foreach (int questID in questList.Keys) 
		{

			//郜用Node的位置去求出投影點
			Camera uiCamera = questList[questID].transform.root.GetComponentInChildren<Camera> ();
			Node node = bigMapControl.FindNode ( questID );
			if ( node == null )
				continue;

			Transform LevelPos = node.transform.FindChild(loopZoneLevelPos);
			if ( LevelPos == null )
				continue;

			// 把用 3 D camera render地圖當成螢幕平面 , 來找點投影到平面的點在 3 D 空間中摺à¯應到的點
			Vector3 pos2D = bigMapControl.mainCamera.WorldToScreenPoint( LevelPos.position );

			Vector3 pos3D = uiCamera.ScreenToWorldPoint( pos2D );

			//設定z
			pos3D.z = 0;
			//設定new Position
			questList[questID].transform.position = pos3D;
		}
	}

	private const string loopZoneLevelPos = "LevelPos";

	//判斷是不是主角，或是交辦人的設定
	private bool IsRightLeader (QuestDBF questDbf)
	{
		//GetRole == 0是GetRoleInfo
		//這裡要判斷給的指定者和現在的指定者是一樣的
		if (questDbf.GetRole == 0)
			return true;

		if (questDbf.GetRole == gameApplication.m_GameDataSystem.leaderID)
			return true;

		return false;
	}

	//Change leader by order
	private void ChangeLeaderByOrder()
	{
		//將自己的位置傳進changeLeaderState使用
		( gameApplication.GetGameStateByName ("ChangeLeaderState" ) as ChangeLeaderState ).AvatarTransform = avatar.transform;
		gameApplication.PushState ("ChangeLeaderState");
	}

}
