/*
 * Enumerations for cursor shapes, event kinds, animation states and reference points. The
 * Serializable ones are stored by integer value in Unity data, so inserting or reordering members
 * changes what saved values mean.
 */
using UnityEngine;

public enum ENUM_CURSOR
{
    NORMAL = 1,
    STOP,

    DIR_UP,
    DIR_DOWN,
    DIR_LEFT,
    DIR_RIGHT,

    DIR_LU,
    DIR_RU,
    DIR_LD,
    DIR_RD,

    ROLL_H,
    ROLL_V,

    PICK,
    TALK,
    WAIT,
    GATHER,

    SEE,

    /// <summary>
    /// Pinned to 32 instead of following SEE (18), so its value stays the same when members are
    /// added above.
    /// </summary>
    ACTIVEMENU = 32,
}

/// <summary>
/// 事件类型
/// </summary>
[System.Serializable]
public enum ActEventType
{
    Anim,
    Effect,
    Sound,
    Camera,
    NewCamera,
}

/// <summary>
/// 动画类型
/// </summary>
[System.Serializable]
public enum AnimationType
{
    AniStand,
    AniIdle,
    AniPrepareFight,
    AniMove,
    AniDie,
    AniSidestep01,
    AniSidestep02,
    AniSidestep03,
    AniNormalAttack,
    AniSkillAttack01,
    AniSkillAttack02,
    AniHealth,
    Anihappy,
    Aniweak,
    Aniknock_a,
    Aniknock_b,
    Aniknock_c,
    AniFrontHurt,
    AniBehindHurt,
    AniDisuse03,
    AniDisuse04,
    AniDebut,
    AniRun,
}

/// <summary>
/// 参考点类型
/// </summary>
[System.Serializable]
public enum RefPointType
{
    none,
    userdefine,
    point001,
    point002,
    point003,
    point004,
}
