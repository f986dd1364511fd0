/*
 * Holds one stage row: map and story event names, win, lose and bonus condition IDs, rewards and
 * music. ParseJson copies the numbered condition fields into three-slot arrays so callers can loop
 * over them; before it runs, every slot is 0.
 */
using System;


public class StageDBF : BaseDBF
{
    public Int32 DynNoteID;
    public Int32 Level;             //關卡等級
    public Int32 StageName;         //關卡名稱
    public String MapName;          //地圖場景名稱
    public String StageInfo;        //關卡說明
    public Int32 ComboStage;        //Combo系列的關卡

    public String StartEvent;       //劇情開始事件
    public String EndEvent;         //劇情結束事件
    public String RoundEvent;       //每回合事件

    //勝利條件的 StageCondition.DBF 編號
    public Int32 WinCondition1;     //<0 代表沒有條件
    public Int32 WinCondition1_Evaluate;     //出發條件的評價項目
    public Int32 WinCondition2;     //<0 代表沒有條件
    public Int32 WinCondition2_Evaluate;     //出發條件的評價項目
    public Int32 WinCondition3;     //<0 代表沒有條件
    public Int32 WinCondition3_Evaluate;     //出發條件的評價項目

    //失敗條件的 StageCondition.DBF 編號
    public Int32 LoseCondition1;    //<0 代表沒有條件
    public Int32 LoseCondition2;    //<0 代表沒有條件
    public Int32 LoseCondition3;    //<0 代表沒有條件

    //獎勵條件的 StageCondition.DBF 編號
    public Int32 BounsCondition1;   //<0 代表沒有條件
    public Int32 BounsCondition2;   //<0 代表沒有條件
    public Int32 BounsCondition3;   //<0 代表沒有條件

    
    public Int32 PrizeEXP;          //過關後得到的經驗值
    public Int32 PrizeMoney;        //過關後得到的金錢值
    public Int32 PrizeFeat;         //過關後得到的功勳值
    public Int32 PrizeSAngelPicture; //過關後得到的天使之卡
    public Int32 PrizeSArmy;        //過關後得到的兵種
    public Int32 PrizeSRole;        //過關後得到的隱藏角色

    public String PlayerPhaseBGM;   //玩家回合的BGM
    public String OthersPhaseBGM;   //敵人回合的BGM
    public String EnvironmentBGM;   //環境音
    public String BattleOpeningBGM;   //關卡開始音樂

    public Int32 StageInfoMap;      //關卡地圖檔ID

    /// <summary>
    /// Slot i of WinCondition and of WinCondition_Evaluate come from the same numbered field pair,
    /// so index 1 holds WinCondition2 alongside WinCondition2_Evaluate. A slot below 0 means no
    /// condition, and nothing here compacts the array, so an empty slot can sit before a filled
    /// one.
    /// </summary>
    public Int32[] WinCondition = new Int32[3];
    public Int32[] WinCondition_Evaluate = new Int32[3];
    /// <summary>
    /// Lose and bonus conditions have no evaluation column, so only the win side has a parallel
    /// array.
    /// </summary>
    public Int32[] LoseCondition = new Int32[3];
    public Int32[] BounsCondition = new Int32[3];
    

    /// <summary>
    /// The parameters are not read; the method only rearranges fields that are already filled in.
    /// </summary>
    public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
    {
        WinCondition[0] = WinCondition1;
        WinCondition[1] = WinCondition2;
        WinCondition[2] = WinCondition3;

        WinCondition_Evaluate[0] = WinCondition1_Evaluate;
        WinCondition_Evaluate[1] = WinCondition2_Evaluate;
        WinCondition_Evaluate[2] = WinCondition3_Evaluate;

        

        LoseCondition[0] = LoseCondition1;
        LoseCondition[1] = LoseCondition2;
        LoseCondition[2] = LoseCondition3;

        BounsCondition[0] = BounsCondition1;
        BounsCondition[1] = BounsCondition2;
        BounsCondition[2] = BounsCondition3;
    }

  
}
