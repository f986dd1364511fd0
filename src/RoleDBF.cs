/*
 * Holds one character record from the config table as plain integer fields. It also has helpers
 * that test single bits of Flag and map BodyType to a box name. ParseJson does nothing, so every
 * field keeps exactly its loaded value with nothing derived from it.
 */
using System;

public class RoleDBF :BaseDBF
{
	public int DynNoteID;
    public int RoleName;        //角色名稱
    public int BodyType;        //模型資料
    public int ArmyID;          //兵種編號
    public int Level;           //等級
    public int HP;              //體力值
    public int ATK;             //攻擊力
    public int Heal;            //治療力
    public int Hit;             //命中率
    public int AVE;             //迴避率
    public int RestoreMP;       //每回合回復Ap數值
    public int Critical;        //爆擊率
    public int AP;               //行動力
    public int Walk;            //走行係數(小於等於0時代表使用兵種的走行係數)
    public int Hover;            //地走屬性係數
    public int Fly;              //飛行屬性係數
    public int Light;            //光
    public int Dark;             //闇
    public int Earth;            //地
    public int Water;            //水
    public int Fire;             //火
    public int Wind;             //風    
    public int FactionID;        //陣營ID
    public int CampID;          //隸屬陣營 0:玩家 1:敵方

    /// <summary>
    /// Bit set read by the methods below: 1 UnFightable, 2 CanbePurge, 4 NoSteal, 16 CanDestroy, 32
    /// CanUnlock, and 0x40 hides the title bar. For example, Flag 67 (64+2+1) is unfightable and
    /// purgeable, and shows no title bar.
    /// </summary>
    public int Flag;            


    public int CleanRoleID;     //可轉換的人物ID       
    public int GroupID;         //行為群 RoleGroup.DBF ( 0 : 沒有 )
    public int ArmyTreeID1;     //可轉換的兵種1
    public int ArmyTreeID2;     //可轉換的兵種2
    public int ArmyTreeID3;     //可轉換的兵種3
    public int RoleImage;       //使用角色圖片ID
    public int RoleSkill;       //角色技能
    public int BattleAIID;      //戰鬥AI的ID
    public int BattleOs;        //戰鬥AI的ID
    public int AngelpictureID;   //天使之卡的ID

    public String CloseUpShot = String.Empty; //特寫的圖片

	public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
	public Boolean NoSteal()
	{
        return ((this.Flag & 4) != 0);
	}

    public Boolean CanbePurge()
    {
        return ((this.Flag & 2) != 0);
    }

    public String GetBodyName()
    {
        // Indices 0–7 are plain boxes and 8–15 repeat the same sizes with a _Block suffix, so
        // adding 8 to a plain index gives its blocking variant; BodyType 9 gives "Box_1X2_Block".
        String[] ItemTable = { "Box_1X1",
                            "Box_1X2",
                            "Box_1X3",
                            "Box_1X4",
                            "Box_1X5",
                            "Box_2X2",
                            "Box_3X3",
                            "Box_5X5",
                            "Box_1X1_Block",
                            "Box_1X2_Block",
                            "Box_1X3_Block",
                            "Box_1X4_Block",
                            "Box_1X5_Block",
                            "Box_2X2_Block",
                            "Box_3X3_Block",
                            "Box_5X5_Block"};


        // A negative BodyType has to be turned away before indexing, since a negative array index
        // throws.
        if( 0 > BodyType )
            return String.Empty;

        String Result = String.Empty;

        // Values of 16 or more skip this branch and return the empty string instead of throwing.
        if( ItemTable.Length > BodyType )
        {
           Result = ItemTable[BodyType];
        }

        return Result;

    
    }

    public Boolean CanUnlock()
    {
        return ((this.Flag & 32) != 0);
    }

    public Boolean CanDestroy()
    {
        return ((this.Flag & 16) != 0);
    }

    public Boolean UnFightable()
    {
        return ((this.Flag & 1) != 0);
    }
    /// <summary>
    /// The test is inverted: the bar shows while bit 0x40 is clear, so a Flag of 0 shows it.
    /// </summary>
    public bool isShowTitleBar()
    {
        return ((Flag & 0x40) == 0);
    }

}
