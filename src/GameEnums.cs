/*
 * Game-wide enumerations for AI, abilities, cursors, audio, language, graphics quality, input,
 * stages, skills and tiles, plus a grid Point. Several are bit sets whose members are powers of
 * two and are combined with bitwise OR. The rest are sequential codes whose values follow
 * declaration order, so inserting a member shifts every later value.
 */
using System;

public enum AIType
{
    None,
    Attack,
    Cure,
    Assist,
    Random,
}

/// <summary>
/// Members are distinct bits, so several can be OR-ed into one value. The suffix is not the value:
/// ARMY_TYPE_FLAG_3 is 4, and ARMY_TYPE_FLAG_0 is the empty set.
/// </summary>
public enum ARMY_TYPE_FLAG
{
    ARMY_TYPE_FLAG_0 = 0,
    ARMY_TYPE_FLAG_1 = 1,
    ARMY_TYPE_FLAG_2 = 2,
    ARMY_TYPE_FLAG_3 = 4,
    ARMY_TYPE_FLAG_4 = 8,
}

public enum AbilityAttribute
{
    Attack,
    Heal,
    Hit,
    Dodge,
    Critical,
    RestoreMP,
    AP,
    Walk,
    Hover,
    Fly,
    Light,
    Dark,
    Earth,
    Water,
    Fire,
    Wind,
}

public enum BoxStyle
{
    OK_Cancel,
    OK,
}

public enum ChangeJobStyle
{
    ChangeJob,
    LearnJob,
    Watch,
}

/// <summary>
/// None is -1 so that Up starts at 0.
/// </summary>
public enum CursorType
{
    None = -1,
    Up,
    Down,
    Left,
    Right,
    LeftUp,
    RightUp,
    LeftDown,
    RightDown,
    Normal,
    Unnormal,
    Movable,
    UnMoveAble,
    Attack,
    Unattack,
    CanDestroy,
    CanNotDestroy,
    CanUnlock,
    CanNotUnlock,
    CanPurge,
    CanNotPurge,
    CanBuff,
    CanNotBuff,
}

public enum CurveAutoTangentModes
{
    None,
    Smooth,
    Flatten,
    RightLinear,
    RightConstant,
    LeftLinear,
    LeftConstant,
    BothLinear,
    BothConstant,
    /// <summary>
    /// Count is 9, the number of modes declared before it.
    /// </summary>
    Count,
}

public enum ENUM_AUTOSAVETYPE
{
    Map,
    Story,
    Fight,
}

/// <summary>
/// Values skip 3 because English is 4, so casting a plain index to this type can give an unnamed
/// value.
/// </summary>
public enum ENUM_LanguageType
{
    None = -1,
    TraditionalChinese = 0,
    SimplifiedChinese = 1,
    Japanese = 2,
    English = 4,
}

public enum ENUM_MusicChangeMode
{
    NEXT_ENTER,
    NOW,
}

public enum ENUM_MusicExtendMode
{
    NOW,
    Limited,
    infinite,
}

public enum ENUM_MusicMode
{
    ONCE,
    CIRCLE,
    LAST,
}

public enum ENUM_ResourceType
{
    Develop,
    Runtime,
    Local,
}

/// <summary>
/// Success means no error bit is set. Failures combine, e.g. Error_Troop | Error_Money is 3, so one
/// failure must be tested by masking its bit, not with ==.
/// </summary>
[Flags]
public enum ENUM_UnlockResult
{
    Success = 0,
    Error_Troop = 1,
    Error_Money = 2,
    Error_Army = 4,
    Error_NotUnlock = 8,
}

public enum ElementType
{
    Light,
    Dark,
    Earth,
    Water,
    Fire,
    Wind,
}

internal enum Enum_BigMapState
{
    /// <summary>
    /// None is 1, so default(Enum_BigMapState), which is 0, names no member.
    /// </summary>
    None = 1,
    Moving,
    ShowPath,
}

public enum Enum_CharacterStyle
{
    Enum_CharacterStyle_Beauty,
    Enum_CharacterStyle_Real,
}

public enum Enum_ImageEffectType
{
    Tonemapping = 1,
    BloomAndLensFlares,
    ContrastEnhance,
    SunShafts,
    AntialiasingAsPostEffect,
    SSAOEffect,
    DepthOfFieldScatter,
    ColorCorrectionCurves,
}

public enum Enum_LayerCull
{
    Low,
    Medium,
    High,
}

internal enum Enum_MobileDirection
{
    None,
    UP,
    DOWN,
    LEFT,
    RIGHT,
}

public enum Enum_QualitySettingType
{
    Fastest,
    Good,
    Fantastic,
}

public enum Enum_ShadowQuality
{
    Low,
    Medium,
    High,
}

public enum Enum_TextureQuality
{
    Low,
    Medium,
    High,
}

public enum GameFileFormat
{
    Normal,
    Compress,
}

public enum JOYSTICK_KEY
{
    A,
    B,
    X,
    Y,
    LB,
    RB,
    BACK,
    START,
    L3,
    R3,
    L_XAxis,
    L_YAxis,
    Trigger,
    RT,
    R_XAxis,
    R_YAxis,
    DPad_XAxis,
    DPad_YAxis,
    LTrigger,
    RTrigger,
}

public enum PlayMotionType
{
    single,
    multiple,
}

public enum RangeType
{
    One_Target,
    Mutlt_Targets,
}

/// <summary>
/// Members are single bits but the type lacks the Flags attribute. UNFIGHTABLE | CANDESTROY (17)
/// still works in bitwise tests, but ToString prints 17 instead of the names.
/// </summary>
public enum RoleFlag
{
    UNFIGHTABLE = 1,
    BLESSING = 2,
    NOTSTEAL = 4,
    CANNOTBLESSING = 8,
    CANDESTROY = 16,
    CANUNLOCK = 32,
    HideTitleBar = 64,
    IsBlueVIP = 128,
    IsYearVIP = 256,
}

/// <summary>
/// With Flags, FLAG_1 | FLAG_3 (5) prints as "FLAG_1, FLAG_3".
/// </summary>
[Flags]
public enum SKILL_FLAG
{
    FLAG_1 = 1,
    FLAG_2 = 2,
    FLAG_3 = 4,
    FLAG_4 = 8,
    FLAG_5 = 16,
    FLAG_6 = 32,
}

public enum SLState
{
    Save,
    Load,
}

public enum STAGE_STATUS
{
    NONE,
    SUCCESS,
    FAIL,
}

public enum StageConditionType
{
    CONDITION_TYPE_ALL_TARGETS,
    CONDITION_TYPE_ANY_TARGET,
}

public enum StagePurposeType
{
    PURPOSE_TYPE_1,
    PURPOSE_TYPE_2,
    PURPOSE_TYPE_3,
    PURPOSE_TYPE_4,
    PURPOSE_TYPE_5,
    PURPOSE_TYPE_6,
    PURPOSE_TYPE_7,
    PURPOSE_TYPE_8,
    PURPOSE_TYPE_USER_DEFINE,
    /// <summary>
    /// MAX is 9, the count of purpose types declared before it.
    /// </summary>
    MAX,
}

public enum TileTarget
{
    Player,
    Friend,
    Enemy,
    Neutral,
}

public enum UnitActionType
{
    Walk,
    Hover,
    Fly,
}

public enum UnitType
{
    Normal,
    Pet,
    Purge,
    eAlloy,
}

public enum WaterQuality
{
    /// <summary>
    /// Declared high to low, but the explicit values keep Low 0, Medium 1 and High 2 in ascending
    /// order.
    /// </summary>
    High = 2,
    Medium = 1,
    Low = 0,
}

public enum _AbilityShootMode
{
    ShootToAll,
    ShootToCenter,
    None,
}

public enum _AbilityStatus
{
    Success,
    FailUsedUp,
    FailMP,
    FailCD,
    FailStun,
    FailDisabled,
    FailEndTurn,
    Cancel,
}

public enum _AbilityTargetType
{
    AllUnits,
    Friendly,
    Hostile,
    Tile,
    EmptyTile,
}

public enum _ListState
{
    Unassigned,
    Open,
    Close,
}

public enum _NodeState
{
    Default,
    Selected,
    Walkable,
    HosNode,
    AbilityRange,
}

public enum _SkillType
{
    /// <summary>
    /// None is -1 so that Damage starts at 0.
    /// </summary>
    None = -1,
    Damage,
    Heal,
    RegainMP,
    Destroy,
    Unlock,
    Purge,
    Summon,
    Alchemy,
    Rob,
    Buff,
    Debuff,
    Move,
}

public enum _TargetArea
{
    Default,
    Line,
    Self,
}

public enum _TileState
{
    Default,
    Selected,
    Walkable,
    Hostile,
    AbilityRange,
    GoodEffect,
    TileEffect,
}

/// <summary>
/// A value type: assigning or passing it copies both coordinates, and its default is (0, 0).
/// </summary>
[Serializable]
public struct Point
{
    public int x;
    public int y;
}
