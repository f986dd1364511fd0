/*
 * Runs the stage minimap: SetMapTexture loads the stage's map sprite and sets ScaleRate,
 * CreateSquares lays a grid of cell rectangles over Map, and setPlayer places one faction icon per
 * unit on its cell. CreateSquares does nothing while ScaleRate is 0, so SetMapTexture must come
 * first. Clicking the map or an icon finds the cell, moves the camera to the matching grid tile
 * and puts the CameraCover marker there; hovering an icon shows the unit's role name. Show
 * refreshes the victory, lose and bonus rows and marks the tile under the camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ConfigData;

/// <summary>
/// One grid cell: its row and column, and a rectangle computed from Map's local position and used
/// as positions inside SquareContainer. Enable is set by setGround.
/// </summary>
public class SquareData
{
	public int Row;
	public int Column;
	public Rect range;
	public bool Enable;
}

public class UIStageMap : NGUIChildGUI 
{
	#region Variables
	
	private const string GUI_SMARTOBJECT_NAME = "UIStageMap";
	#endregion Variables
	
	private UIStageMap() : base(GUI_SMARTOBJECT_NAME)
	{
	}

	#region  IMPLEMENT FOR NGUI

	/// <summary>
	/// Initialize.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
		
		LabelTitle.text = GameDataDB.GetString(5501);
		LabelVictoryInfoTitle.text = GameDataDB.GetString(5502);
		LabelLoseInfoTitle.text = GameDataDB.GetString(5503);
		LabelBonusInfoTitle.text = GameDataDB.GetString(5504);

		LabelArmyNote.text = GameDataDB.GetString(5546);
		LabelEnemyNote.text = GameDataDB.GetString(5547);
		LabelOtherNote.text = GameDataDB.GetString(5548);
		LabelFriendNote.text = GameDataDB.GetString(5549);
	}

	public override void Show ()
	{
		Debug.LogWarning("Show");
		SetVictoryInfo();
			
		SetLoseInfo();
		SetBonusInfo();
		
		//當前操作格子
		Tile currentTile  = CameraControl.instance.GetHoverTile();
		// The cover marker follows the tile the camera reports as hovered; when there is no such
		// tile, or no cell matches it, the cover is left as it was.
		SquareData data = GetSquare(currentTile);
		if(data !=null){
			SetCameraCover(data);
		}else{
			Debug.Log("GameObject is null");
		}
		base.Show();
	}
	#endregion  IMPLEMENT FOR NGUI

	#region Events
	/// <summary>
	/// 產生地圖格子
	/// </summary>
	/// <param name="Column">Column</param>
	/// <param name="Row">Row</param>
	public void CreateSquares(int Column,int Row)
	{
		// Cells are built once, and only after CalculateScaleRate has set ScaleRate through
		// SetMapTexture.
		if(Squares.Count != 0){
			return;
		}

		if(ScaleRate == 0){//沒有地圖的外框怎給長寬及大小，有就不會呢
			return;
		}
		width = Column;
		height = Row;
		UISprite clonePlayer = ClonePlayer.GetComponent<UISprite>();
		MapStartPosition = new Vector2();

		// With 10 columns, a template 32 wide, ScaleRate 0.5 and Map at x 0, the left edge is 0 −
		// 10×32×0.5/2 = −80 and each cell is 16 wide, so column 3 spans −32 to −16; rows work the
		// same way upward from the bottom edge.
		MapStartPosition.x = this.Map.transform.localPosition.x - Column * clonePlayer.width * ScaleRate/2;//左邊的座標
		MapStartPosition.y = this.Map.transform.localPosition.y - Row * clonePlayer.height * ScaleRate/2;//下面的座標

		for(int i=0;i<Row;i++){
			for(int j=0;j<Column;j++){
				SquareData data = new SquareData();
				data.Column = j;
				data.Row = i;
				data.range = new Rect(MapStartPosition.x + j * clonePlayer.width * ScaleRate,MapStartPosition.y + i * clonePlayer.height * ScaleRate,clonePlayer.width * ScaleRate,clonePlayer.height * ScaleRate);
				// Key is column + row × column count; with 10 columns, row 2 column 3 has key 23.
				// setPlayer rebuilds the same key from width.
				Squares.Add(j + i * Column ,data);
			}
		}

		//註冊事件
		UIEventListener.Get(Map.gameObject).onClick += onMapClick;
		UIEventListener.Get(Map.gameObject).onHover += onMapHover;
	}
	
	/// <summary>
	/// 設定可去得領地
	/// </summary>
	/// <param name="enableGround">每一行的範圍</param>
	public void setGround(List<int> enableGround)
	{
		// Each index must be a key made by CreateSquares, or the dictionary lookup throws.
		foreach(int i in enableGround){
			Squares[i].Enable = true;
		}
	}

	/// <summary>
	/// 設定玩家資料
	/// </summary>
	public void setPlayer(List<UnitTB> player)
	{
		// Icons from the previous call are destroyed first, so each call redraws the units from
		// scratch.
		foreach(GameObject obj in players.Values){
			NGUITools.Destroy(obj);
		}
		players.Clear();

		int playerCount = 0;
		int enemyCount = 0;
		int friendlyCount = 0;
		int otherCount = 0;

		int Index = 0;
		foreach(var node in player)
		{
		    // Only factions at or below Neutral in FactionType are drawn; destroyed units and
		    // units without a tile are skipped.
		    if(node.factionID > (int)FactionType.Neutral)
		    {
		        continue;
		    }

		    if(node.IsDestroyed())
		        continue;
		    
		    if(null == node.occupiedTile)
		    {
		        continue;
		    }
			Index = node.occupiedTile.getColumn() + node.occupiedTile.getRow() * width;
			GameObject obj = NGUITools.AddChild(SquareContainer,ClonePlayer);

			obj.SetActive(true);
			obj.transform.localScale = new Vector3(ScaleRate,ScaleRate);

			UIEventListener.Get(obj).onClick += onSquareClick;
			UIEventListener.Get(obj).onHover += onSquareHover;

			SquareData square = Squares[Index];

			// The icon is scaled like the map and centered on its cell; the SquareData stored in
			// userData lets the click and hover handlers recover the cell.
			obj.transform.localPosition = new Vector3(square.range.center.x,square.range.center.y);

			UIButton button = obj.GetComponent<UIButton>();
			button.userData = square;
			
			UISprite icon = obj.GetComponent<UISprite>();

			switch(node.factionID)
			{
				case (int)FactionType.Player:
					icon.spriteName = "PlayerIcon";
					playerCount ++;
					break;
				case (int)FactionType.Friendly:
					icon.spriteName = "FriendlyIcon";
					friendlyCount ++;
					break;
				case (int)FactionType.Enemy:
					icon.spriteName = "EnemyIcon";
					enemyCount ++;
					break;
				case (int)FactionType.Neutral:
					icon.spriteName = "NeutralrIcon";
					otherCount ++;
					break;
			}
			players.Add(Index,obj);
			Index++;

		}
		//設定目前有多少的數量在地圖上
		PlayerCount.text = playerCount.ToString();
		EnemyCount.text = enemyCount.ToString();
		FriendlyCount.text = friendlyCount.ToString();
		OtherCount.text = otherCount.ToString();
	}

	/// <summary>
	/// Sets the victory info.
	/// </summary>
	private void SetVictoryInfo()
	{
		// Rows fill in enumeration order; conditions whose DynNoteID is 0 are skipped without
		// using a slot, so j counts only the rows shown. Met conditions get green text with their
		// mark sprite shown.
		m_VictoryConditions = EOA4Application.instance.m_StageSystem.victoryConditionList;

		for(int i = 0; i < VictoryInfos.Length; ++i)
		{
			VictoryInfoTexts[i].text = string.Empty;
			VictoryTexts[i].gameObject.SetActive(false);
			VictoryInfos[i].gameObject.SetActive(false);
		}

		int j = 0;
		foreach(int id in m_VictoryConditions.Keys)
		{
			StageConditionDBF data = GameDataDB.StageConditionDB.GetData(id);
			if(data.DynNoteID == 0)
			{
				continue;
			}
			VictoryInfoTexts[j].text = GameDataDB.GetString(data.DynNoteID);
			Color color;
			if(m_VictoryConditions[id] == true)
				color = Color.green;
			else
				color = Color.white;
		    VictoryInfoTexts[j].color = color;
			VictoryInfoTexts[j].SetDirty();

			VictoryTexts[j].SetDirty ();
			VictoryTexts[j].gameObject.SetActive(m_VictoryConditions[id]);
			VictoryInfos[j].gameObject.SetActive(true);
			j++;
		}
	}
	
	/// <summary>
	/// Sets the lose info.
	/// </summary>
	private void SetLoseInfo()
	{
		// Same layout as SetVictoryInfo, but the text is always white; the mark sprite still
		// follows each condition's flag.
		m_LoseConditions = EOA4Application.instance.m_StageSystem.loseConditionList;
		for(int i = 0; i < LoseInfos.Length; ++i)
		{
			LoseInfoTexts[i].text = string.Empty;
			LoseTexts[i].gameObject.SetActive(false);
			LoseInfos[i].gameObject.SetActive(false);
		}

		int j = 0;
		foreach(int id in m_LoseConditions.Keys)
		{
			StageConditionDBF data = GameDataDB.StageConditionDB.GetData (id);
			if(data.DynNoteID == 0)
			{
				continue;
			}
			LoseInfoTexts[j].text = GameDataDB.GetString(data.DynNoteID);
			Color color;
				color = Color.white;
		    LoseInfoTexts[j].color = color;
			LoseInfoTexts[j].SetDirty();
            LoseTexts[j].SetDirty();

            LoseTexts[j].gameObject.SetActive(m_LoseConditions[id]);
			LoseInfos[j].gameObject.SetActive(true);
                
			j++;
		}
	}

	/// <summary>
	/// Sets the bonus info.
	/// </summary>
	private void SetBonusInfo()
	{
		m_BonusConditions = EOA4Application.instance.m_StageSystem.bonusConditionList;
		
		for(int i = 0; i < BonusInfos.Length; ++i)
		{
			BonusInfoTexts[i].text = string.Empty;
			BonusTexts[i].gameObject.SetActive(false);
			BonusInfos[i].gameObject.SetActive(false);
		}
		
		int j = 0;
		foreach(int id in m_BonusConditions.Keys)
		{
			StageConditionDBF data = GameDataDB.StageConditionDB.GetData (id);
			if(data.DynNoteID == 0)
			{
				continue;
			}
			BonusInfoTexts[j].text = GameDataDB.GetString(data.DynNoteID);
			Color color;
            if (m_BonusConditions[id] == true)
            {
                color = Color.green;

            }
            else
                color = Color.white;
            BonusInfoTexts[j].color = color;
			BonusInfoTexts[j].SetDirty();

			BonusTexts[j].SetDirty();
			BonusTexts[j].gameObject.SetActive(m_BonusConditions[id]);
			BonusInfos[j].gameObject.SetActive(true);
			j++;
		}
	}
	/// <summary>
	/// Call_Back of Map Clicked 
	/// </summary>
	/// <param name="go"></param>
	public void onMapClick(GameObject go)
	{
		//目前的螢鼠座標
		Vector2 mousePosition  = UICamera.lastTouchPosition;
		
		// The last touch position goes from screen to world through the UI layer camera, then into
		// SquareContainer's local space, where the cell rectangles are defined.
		Camera mycam = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());
		Vector3 realPos = mycam.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, 0));
		realPos = SquareContainer.transform.InverseTransformPoint(realPos);
		
		SquareData data = GetSquareData(new Vector2(realPos.x,realPos.y));
		if(data == null){//點到邊緣
			return;
		}
		// Cells map to grid tiles by (Row, Column); the camera moves to the tile and the cover
		// marks the cell.
		Tile tile = EOA4Application.instance.m_StageSystem.gridManager.GetTile(data.Row,data.Column);
		if(tile == null){
			return;
		}
		CameraControl.instance.AutoMoveCam(tile.transform.position);
		SetCameraCover(data);
	}
	
	public void onMapHover(GameObject go,bool state){
	}
	
	/// <summary>
	/// 點擊在地圖上敵或是友方領域
	/// </summary>
	/// <param name="go">Go.</param>
	public void onSquareClick(GameObject go)
	{
		SquareData data = go.GetComponent<UIButton>().userData as SquareData;
		Tile tile = EOA4Application.instance.m_StageSystem.gridManager.GetTile(data.Row,data.Column);
		if(tile == null){
			return;
		}
		CameraControl.instance.AutoMoveCam(tile.transform.position);
		SetCameraCover(data);
	}
	public void onSquareHover(GameObject go,bool state)
	{
		// On enter, the unit's role name is shown 20 units to the right of its icon. When the tile
		// is missing the method returns before the visibility update, so the tip keeps its
		// previous state.
		if(state){
		SquareData data = go.GetComponent<UIButton>().userData as SquareData;
		Tile tile = EOA4Application.instance.m_StageSystem.gridManager.GetTile(data.Row,data.Column);
		Debug.Log("squareData.Row:"+data.Row+",squareData.Column:"+data.Column);
		if(tile == null)
			return;
		RoleDBF role = GameDataDB.RoleDB.GetData(tile.unit.GetRoleID());
		LabelTip.text = GameDataDB.GetString(role.RoleName);
		LabelTip.transform.localPosition = go.transform.localPosition + new Vector3(20,0,0);
		}
		
		LabelTip.gameObject.SetActive(state);
	}
	/// <summary>
	/// 設定Camera現在著眼的地方
	/// </summary>
	/// <param name="squareData">SquareData</param>
	private void SetCameraCover(SquareData squareData)
	{
		Debug.Log("SetCameraCover");
		CameraCover.transform.localPosition = squareData.range.center;
		CameraCover.gameObject.SetActive(true);
	}
	/// <summary>
	/// 利用Tile取得Square
	/// </summary>
	/// <returns>The tile.</returns>
	/// <param name="tile">Tile.</param>
	private SquareData GetSquare(Tile tile)
	{
		if(tile == null){
			return null;
		}
		// Linear scan of all cells; returns null when no cell has the tile's column and row, as
		// before CreateSquares has run.
		foreach(SquareData data in Squares.Values){
			if(data.Column == tile.getColumn() && data.Row == tile.getRow()){
				return data;
			}
		}
		return null;
	}
	/// <summary>
	/// 用滑鼠位置找出squareData
	/// </summary>
	/// <returns>The square data.</returns>
	/// <param name="mousePosition">Mouse position.</param>
	private SquareData GetSquareData(Vector2 mousePosition)
	{
		foreach(SquareData data in Squares.Values)
		{
			// Left and bottom edges are inclusive and right and top exclusive, so a point on a
			// shared edge falls in exactly one cell; a point outside every cell gives null.
			if( mousePosition.x >= data.range.xMin && mousePosition.x < data.range.xMax &&
			    mousePosition.y >= data.range.yMin && mousePosition.y < data.range.yMax)
			{
				return data;
			}
		}
		return null;
	}

    //追加階段小地圖的貼圖
    /// <summary>
    /// 設置地圖貼圖
    /// </summary>
    /// <param name="stageID">StageDB的ID</param>
    public void SetMapTexture(int stageID)
    {
        StageDBF stageDBF = GameDataDB.StageDB.GetData(stageID);
        // StageInfoMap selects the texture row that supplies the atlas and sprite names; the scale
        // is then recomputed for the new sprite.
        TextureManagerDBF textureManager = GameDataDB.TextureManagerDB.GetData(stageDBF.StageInfoMap); 
        
        string atlasName = textureManager.AtlasName;
        
        Utility.ChangeAtlasSprite(MapSprite, atlasName, textureManager.TextureName);
        CalculateScaleRate();
        
    }

    /// <summary>
    /// 計算地圖貼圖與地圖格子在螢幕上的比例
    /// </summary>
    private void CalculateScaleRate()
    {
        // The longer side of the atlas sprite is matched against the same axis of Map's
        // BoxCollider: a 512×256 sprite with a collider 256 wide gives ScaleRate 0.5, and the
        // sprite is scaled by that.
        bool isWidth = MapSprite.GetAtlasSprite().width >= MapSprite.GetAtlasSprite().height ? true : false;
        
        float imageLength = isWidth == true ? MapSprite.GetAtlasSprite().width : MapSprite.GetAtlasSprite().height;
        float UILength = isWidth == true ? Map.gameObject.GetComponent<BoxCollider>().size.x : Map.gameObject.GetComponent<BoxCollider>().size.y;
        ScaleRate = UILength / imageLength;
        MapSprite.transform.localScale = new Vector3(ScaleRate,ScaleRate);
    }
	#endregion Events
	#region Variables
	
	public UILabel LabelVictoryInfoTitle;
	public UILabel LabelLoseInfoTitle;
	public UILabel LabelBonusInfoTitle;

	public UIButton Map;//假想的背景
	public UISprite MapSprite;//地圖貼圖
	public GameObject ClonePlayer;//Copy的範本
	public GameObject SquareContainer;//Copy位置的容器

	public UISprite[] VictoryInfos;
	public UISprite[] LoseInfos;
	public UISprite[] BonusInfos;
	
	public UILabel[] VictoryInfoTexts;
	public UISprite[] VictoryTexts;
	public UILabel[] LoseInfoTexts;
	public UISprite[] LoseTexts;
	public UILabel[] BonusInfoTexts;
	public UISprite[] BonusTexts;
	
	public UILabel PlayerCount;
	public UILabel EnemyCount;
	public UILabel FriendlyCount;
	public UILabel OtherCount;
	public UILabel LabelArmyNote;
	public UILabel LabelEnemyNote;
	public UILabel LabelOtherNote;
	public UILabel LabelFriendNote;

	public UISprite CameraCover;//顯示Camera看的落點(正下方而已)
	public UILabel LabelTip;//移上去時顯會的文字提示(2D文字)

	/// <summary>
	/// Keyed by column + row × column count and filled once by CreateSquares.
	/// </summary>
	private Dictionary< int, SquareData> Squares = new Dictionary< int,SquareData>();//每一格 格子的範圍
	/// <summary>
	/// Unit icons, keyed by the same cell index as Squares.
	/// </summary>
	private Dictionary< int, GameObject> players = new Dictionary< int,GameObject>();//格子

	private Dictionary<int, bool> m_VictoryConditions;
	private Dictionary<int, bool> m_LoseConditions;
	private Dictionary<int, bool> m_BonusConditions;
	
	private int width;
	private int height;
	private Vector2 MapStartPosition;
	/// <summary>
	/// Stays 0 until CalculateScaleRate runs, and CreateSquares returns early while it is 0.
	/// </summary>
	private float ScaleRate;
	#endregion Variables
}
