/*
 * Fills tile information labels from the game string table and the tile data record of a chosen
 * tile. Start sets the fixed headings once, and SetTileInfo fills the value labels each time a
 * tile is given. Hiding is deferred: Hide() and Hide(true) set a flag that the next Update acts
 * on, while Show clears any pending hide.
 */
using UnityEngine;

public class UITileInfo : NGUIChildGUI {

	const string GUI_SMARTOBJECT_NAME	= "UITileInfo";

	private UITileInfo() : base(GUI_SMARTOBJECT_NAME)
	{

	}

	public UILabel LabelTileName;

	public UILabel LabelRoundType;
	public UILabel LabelRoundTypeValue;

	public UILabel LabelMoveType;
	public UILabel LabelMoveTypeValue;

	public UILabel LabelAbilityType;
	public UILabel LabelAbilityTypeValue;

    bool DelayHide;

	// Use this for initialization
	void Start () {
        LabelTileName.text = GameDataDB.GetString(5527);
        LabelRoundType.text = GameDataDB.GetString(5528);
        LabelMoveType.text = GameDataDB.GetString(5530);
        LabelAbilityType.text = GameDataDB.GetString(5529);
	}

	public void SetTileInfo(Tile tile)
	{
		int tileEffectGUID;
		// A GUID of 0 is looked up as record 1; any other GUID is used unchanged.
		if(tile.tileEffectGUID == 0)
		{
			tileEffectGUID = 1;	//NO_EFFECT_GUID
		}
		else
		{
			tileEffectGUID = tile.tileEffectGUID;
		}

		TileDBF theData = GameDataDB.TileDB.GetData(tileEffectGUID);

		LabelAbilityTypeValue.text = theData.AbilityValue.ToString ();
        if( theData.IsWalk() )
        {
            LabelMoveTypeValue.text = GameDataDB.GetString(5531);
        }
        else
        {
            LabelMoveTypeValue.text = GameDataDB.GetString(5532);
        }
        
        // Only round types 0, 1 and 2 are handled; types 1 and 2 append RoundValue, so a
        // RoundValue of 3 gives the string followed by "3", and any other type leaves the previous
        // text.
        if( theData.RoundType == 0 )
        {
            LabelRoundTypeValue.text = GameDataDB.GetString(5533);
        }
        else if(theData.RoundType == 1)
        {
            LabelRoundTypeValue.text = GameDataDB.GetString(5534) + theData.RoundValue.ToString();
        }
        else if(theData.RoundType == 2)
        {
            LabelRoundTypeValue.text = GameDataDB.GetString(5535) + theData.RoundValue.ToString();
        }

			
	}
	// Update is called once per frame
	void Update () {

        // A pending hide is carried out once, then the flag is cleared so later frames do not hide
        // again.
        if (DelayHide)
        {
            Hide(false);
            DelayHide = false;
        }

    }

    public override void Show()
    {
        base .Show ();

        // Clearing the flag means a Hide() followed by Show() in the same frame leaves the panel
        // visible.
        DelayHide = false;

    }


    public void Hide( bool delay)
    {
        if( delay == true )
        {
            DelayHide = true;
        }
        else
        {
            base.Hide();
        }
    }

    /// <summary>
    /// Any caller using the parameterless Hide, including through the base type, gets the deferred
    /// hide.
    /// </summary>
    public override void Hide()
    {
        this.Hide(true);
    }
}
