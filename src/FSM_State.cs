/*
 * Base for stage states that turns raw mouse input into click callbacks for subclasses. Tile
 * clicks come from the stage system's tile events: a press records tile, button and screen
 * position, and a release on the same tile with the same button within ClickDistance pixels calls
 * onTileMouseClick. Screen-wide clicks for buttons 0 to 2 are polled in update and reach
 * onMouseClick only between initDelegate and deinitDelegate.
 */
using UnityEngine; 

public abstract class FSM_State : EOA4ScenesState
{
	protected StageSystem stageSystem = null;

	private Tile lastTile = null;
	private int lastButton = 0;
	private Vector3 lastPosition   = Vector3.zero;
	/// <summary>
	/// Click tolerance scaled to the monitor width and fixed when the state is constructed: a
	/// 1920-pixel-wide resolution gives 5 * 1920 / 500 = 19.2 pixels.
	/// </summary>
	private float ClickDistance = 5.0f * (float)Screen.currentResolution.width/500.0f;

	private Vector3 lastMousePosition = Vector3.zero;
	private int lastMouseButton = -1;

	private bool enableMouseClickEvent = false;

	public FSM_State(string name, EOA4Application gameApplication):base(name, string.Empty, gameApplication)
	{
		stageSystem = gameApplication.m_StageSystem;
	}
	
	protected void initDelegate()
	{
		stageSystem.OnMouseEnter += onTileMouseEnter;
		stageSystem.OnMouseExit += onTileMouseExit;
		stageSystem.OnMouseOver += onTileMouseOver;
		
		// The internal recorders are added before the virtual handlers, so on each press and
		// release they run first in the event's invocation order.
		stageSystem.OnMouseDown += onInternalTileMouseDown;
		stageSystem.OnMouseUp    += onInternalTileMouseUp;

		stageSystem.OnMouseDown += onTileMouseDown;
		stageSystem.OnMouseUp += onTileMouseUp;
		CameraControl.controled(true);
		enableMouseClickEvent = true;
	}
	
	/// <summary>
	/// Each handler is removed once, so every initDelegate call needs exactly one matching call
	/// here.
	/// </summary>
	protected void deinitDelegate()
	{
		stageSystem.OnMouseEnter -= onTileMouseEnter;
		stageSystem.OnMouseExit -= onTileMouseExit;
		stageSystem.OnMouseOver -= onTileMouseOver;

		stageSystem.OnMouseDown -= onInternalTileMouseDown;
		stageSystem.OnMouseUp    -= onInternalTileMouseUp;

		stageSystem.OnMouseDown -= onTileMouseDown;
		stageSystem.OnMouseUp -= onTileMouseUp;
		CameraControl.controled(false);
		enableMouseClickEvent = false;
    }

	void onInternalTileMouseDown(Tile tile,int button)
	{
		lastPosition = Input.mousePosition;
		lastTile = tile;
		lastButton = button;
    }
	void onInternalTileMouseUp(Tile tile,int button)
	{
		if(tile == lastTile && button == lastButton)
		{
			Vector3 mouseUpPosition = Input.mousePosition;
			
			if(ClickDistance > (lastPosition - mouseUpPosition).magnitude)
			{
				onTileMouseClick(tile,button);
			}
		}
		// Cleared after every release, so a later release with no recorded press cannot match a
		// stale tile.
		lastTile = null;
	}

	public override void update ()
	{
		base.update ();

		if (!isPlaying) // AI 進行中不要讓他做完後再點一下才開
			lastMouseButton = -1;

		// Down is checked before up for each button, and the break means at most one press is
		// recorded per frame and the releases of higher buttons are skipped in that frame.
		for (int i = 0; i < 3; i++)
		{
			if(Input.GetMouseButtonDown(i))
			{
				lastMousePosition = Input.mousePosition;
				lastMouseButton = i;
				break;
			}
			if(Input.GetMouseButtonUp(i))
			{
				if(lastMouseButton == i)
				{
					if(ClickDistance > (lastMousePosition - Input.mousePosition).magnitude && enableMouseClickEvent)
						onMouseClick(lastMouseButton);
					lastMouseButton = -1;
				}
			}
		}

		if (isPlaying && Input.GetKeyUp(KeyCode.V)) // 顯示無敵怪頭像
		{
			if (null != stageSystem.uiDamage)
				stageSystem.uiDamage.ToggleUnitTitle();
		}
	}
	
	virtual protected void onTileMouseEnter(Tile tile){}
	
	virtual protected void onTileMouseExit(Tile tile){}
	
	virtual protected void onTileMouseOver(Tile tile)
	{
		GameMouseCursor.instance.current = stageSystem.GetMouseCursor();
	}

	virtual protected void onTileMouseDown(Tile tile,int button){}
	
	virtual protected void onTileMouseUp(Tile tile,int button){}
	
	virtual protected void onTileMouseClick(Tile tile,int button){}
	
	virtual protected void onMouseClick(int button){}

	public override void begin()
	{
		base.begin();
	}

	public override void resume()
	{
		base.resume();
	}
	
	public void FakeTileMouseEnter(Tile tile)
	{
		onTileMouseEnter(tile);
	}
	
	public void FakeTileMouseClick(Tile tile,int button)
	{
		onTileMouseClick(tile,button);
	}
} 
