/*
 * Stores the names for one character image entry. These are the atlas and sprite names for the
 * head, bust and army icons, plus resource names for the curse face, hair, three accessories,
 * death face and body, and an alternate head for colour swaps. Every string starts as
 * String.Empty, not null, and ParseJson leaves them untouched.
 */
using System;

public class RoleImageDBF:BaseDBF
{    
    public string AtlasHead = String.Empty;         //頭像圖集的名稱
    public String SpriteHead = String.Empty;        //關卡頭像名稱
    public String AtlasBust = String.Empty;         //半身像圖集的名稱
    public String SpriteBust = String.Empty;        //半身像名稱
    /// <summary>
    /// Like the other image fields it defaults to empty, so a row without an eyes-closed image
    /// yields an empty name rather than null.
    /// </summary>
    public string SpriteBustEyeClose = String.Empty;    //半身像眼睛閉上的圖片

    public String AtlasArmy = String.Empty;         //兵種圖集的名稱   

    public String Face = String.Empty;              //鬼化臉圖片的Folder路徑
    public String FaceMaterial = String.Empty;      //鬼化臉貼圖
    public String Hair = String.Empty;              //鬼化髮圖片的Folder路徑
    public String HairMaterial = String.Empty;      //鬼化髮圖片的Folder路徑
    public String Parts1 = String.Empty;            //鬼化配件1圖片的Folder路徑
    public String Parts1Material = String.Empty;            //鬼化配件1貼圖
    public String Parts2 = String.Empty;            //鬼化配件2圖片的Folder路徑
    public String Parts2Material = String.Empty;            //鬼化配件2貼圖
    public String Parts3 = String.Empty;            //鬼化配件3圖片的Folder路徑 
    public String Parts3Material = String.Empty;            //鬼化配件3貼圖

    public String DieFace = String.Empty;            //人物死亡臉 圖片的Folder路徑     

    public String DieBody = String.Empty;           //人物死亡體圖片的Folder路徑

    public String SpriteHead2 = String.Empty;        //顏色交換用的關卡頭像名稱

	public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
}
