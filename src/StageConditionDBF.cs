/*
 * Holds one stage condition: its type, its purpose and three integer parameters. ParseJson copies
 * the three parameters into ConditionValue so callers can index them 0–2; until it runs, the array
 * holds zeros.
 */
using System;
public class StageConditionDBF : BaseDBF
{
    public int DynNoteID;

    public StageConditionType ConditionType;

    public StagePurposeType ConditionPurposeType;

    public Int32 ConditionValue1;   //用在StageCondition.DBF 條件類型的欄位1
    public Int32 ConditionValue2;   //用在StageCondition.DBF 條件類型的欄位2
    public Int32 ConditionValue3;   //用在StageCondition.DBF 條件類型的欄位3

    public Int32[] ConditionValue = new Int32[3];

    public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
    {        
        ConditionValue[0] = ConditionValue1;
        ConditionValue[1] = ConditionValue2;
        ConditionValue[2] = ConditionValue3;
    }
}
