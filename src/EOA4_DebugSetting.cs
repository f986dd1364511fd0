/*
 * Inspector settings: an EditorType choice and two Serializable groups, one with a reload flag and
 * attack/defense role and army ints, the other with a stage id and start/end event flags.
 */
using UnityEngine;
using System;

public class EOA4_DebugSetting : MonoBehaviour
{
    public EditorType editor;
    public UnitTestActToolSetting actToolData;
    public UnitTestCutsceneSetting cutsceneData;

    public enum EditorType
    {
        NONE,
        CUTSCENE,
        ACTTOOL
    }
}

[Serializable]
public class UnitTestActToolSetting
{
    public bool reloadActData;

    public int AttackRole;
    public int AttackArmy;
    public int DefenseRole;
    public int DefenseArmy;
}

[Serializable]
public class UnitTestCutsceneSetting
{
    public int StageGUID;
    public bool StartEvent;
    public bool EndEvent;
}
