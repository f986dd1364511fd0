/*
 * Static helpers that event scripts call to drive the game. Each forwards to a subsystem reached
 * through EOA4Application.instance, such as the stage, game data, quest, music, help and movie
 * systems. Most are one-line setters or getters. The coroutines WaitForStoryUI and PlayCutscene
 * let a script wait until a story screen or a sequencer finishes. SetRoleGUID and SetArmyGUID keep
 * the stored role list and the stage's role tables matched when a role's GUID or army changes,
 * rebuilding the stage ability from the new values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EventCommand : BaseEventCommand
{
    public static void StoryUI(int GUID, bool fadeEffect)
    {
        // Passes null where PlayStoryUIEvent passes itself, so no sequence is tied to this story
        // screen.
        EOA4Application.instance.PushStoryState(GUID, null, fadeEffect);
    }

    public static void StoryUI(int GUID, bool fadeIn, bool fadeOut)
    {
        EOA4Application.instance.PushStoryState(GUID, null, fadeIn, fadeOut);
    }

    public static bool IsStoryState()
    {
        return EOA4Application.instance.isStoryState();
    }

    public static void StartEventDone()
    {
        EOA4Application.instance.m_StageSystem.StartEventDone = true;
    }

    public static void EndEventDone()
    {
        EOA4Application.instance.m_StageSystem.EndEventDone = true;
    }

	// 進入關卡
	public static void EnterStage(int stageGUID, int QuestGUID)
    {
        EOA4Application.instance.ChangeStageStateByLoading(stageGUID, QuestGUID);
    }

    /// <summary>
    /// 設定目前所在地
    /// </summary>
    /// <param name="ZoneGUID"></param>
    public static void SetBigMap(int ZoneGUID)
    {
        // Only records the current node id; nothing else is updated here.
        EOA4Application.instance.m_GameDataSystem.nowNodeID = ZoneGUID;
    }

    /// <summary>
    /// NEW一個NODE
    /// </summary>
    /// <param name="FromZoneGUID"></param>
    /// <param name="ToZoneGUID"></param>
    public static void AddNewNode(int FromZoneGUID, int ToZoneGUID)
    {
        EOA4Application.instance.m_GameDataSystem.AddNewNodePair(FromZoneGUID, ToZoneGUID);
    }

    /// <summary>
    /// 接受任務
    /// </summary>
    /// <param name="i"></param>
    public static void AcceptQuest(int i)
    {
        EOA4Application.instance.m_QuestSystem.AddAcceptQuest(i);
    }

    /// <summary>
    /// 角色加入
    /// </summary>
    /// <param name="roleGUID"></param>
    /// <returns></returns>
    public static bool AddToRoleAbilityList(int roleGUID)
    {
        return EOA4Application.instance.m_GameDataSystem.AddNewRole(roleGUID);
    }

    /// <summary>
    /// 撥放劇情影片
    /// </summary>
    /// <param name="Path"></param>
    /// <returns></returns>
    public static IEnumerator PlayCutscene(string Path)
    {
        // GameObject.Find takes a name or hierarchy path and skips inactive objects. If nothing is
        // found, or the object has no USSequencer, the coroutine ends at once.
        GameObject cutscene = GameObject.Find(Path);
        if (cutscene)
        {
            WellFired.USSequencer SEQ = cutscene.GetComponent<WellFired.USSequencer>();
            if (null != SEQ)
            {
                SEQ.Play();
                // Polls every 0.01 seconds until RunningTime reaches Duration; a sequencer that
                // never advances keeps this waiting.
                while (SEQ.Duration > SEQ.RunningTime)
                {
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }
    }

    /// <summary>
    /// 忽略角色列表加入
    /// </summary>
    /// <param name="roleGUID"></param>
    public static void AddIgnoreList(int roleGUID)
    {
        EOA4Application.instance.m_StageSystem.ignoreGUID.Add(roleGUID);
    }
    /// <summary>
    /// 接受任務劇情結束
    /// </summary>
    public static void AcceptQuestDramaDone()
    {
        EOA4Application.instance.m_QuestSystem.isAcceptDramaEnd = true;
    }

    /// <summary>
    /// 完成任務劇情結束
    /// </summary>
    public static void FinishQuestDramaDone()
    {
        EOA4Application.instance.m_QuestSystem.isFinishDramaEnd = true;
    }

    /// <summary>
    /// 穿軍服
    /// </summary>
    /// <param name="armyGUID"></param>
    /// <returns></returns>
    public static bool AddToMyArmys(int armyGUID)
    {
        return EOA4Application.instance.m_GameDataSystem.AddToMyArmys(armyGUID);
    }
            
    /// <summary>
    /// 停止人物台詞
    /// </summary>
    public static void StopSpeech()
    {
        MusicControlSystem.StopSpeech();
    }

    /// <summary>
    /// 停止背景音樂
    /// </summary>
    public static void StopBackgroundMusic()
    {
        MusicControlSystem.StopBackgroundMusic();
    }
    
    /// <summary>
    /// 停止電影音樂
    /// </summary>
    public static void StopMovieMusic()
    {
        MusicControlSystem.StopMovieMusic();
    }

    /// <summary>
    /// 停止環境音
    /// </summary>
    public static void StopEnvironmentSound()
    {
        MusicControlSystem.StopEnvironmentSound();
    }

    /// <summary>
    /// 停止循環音效
    /// </summary>
    public static void StopLoopSound(string name)
    {
        MusicControlSystem.StopLoopSound(name);
    }

    /// <summary>
    /// 停止所有循環音效
    /// </summary>
    public static void StopAllLoopSound()
    {
        MusicControlSystem.StopAllLoopSound();
    }

    /// <summary>
    /// 是否有RoleGUID角色
    /// </summary>
    /// <param name="RoleGUID"></param>
    /// <returns></returns>
    public static bool IsInRoleList(int RoleGUID)
    {
        return EOA4Application.instance.m_GameDataSystem.IsInRoleList(RoleGUID);
    }

    /// <summary>
    /// 取得暫存碼
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static int GetUserDefaultValue(int index)
    {
        // index must be valid for userDefalutValue; no range check is made here.
        return EOA4Application.instance.m_StageSystem.userDefalutValue[index];
    }

    /// <summary>
    /// 設定暫存碼
    /// </summary>
    /// <param name="index"></param>
    /// <param name="value"></param>
    public static void SetUserDefaultValue(int index, int value)
    {
        EOA4Application.instance.m_StageSystem.userDefalutValue[index] = value;
    }

    /// <summary>
    /// 設定主角
    /// </summary>
    /// <param name="GUID"></param>
    public static void SetLeader(int GUID)
    {
        EOA4Application.instance.m_GameDataSystem.leaderID = GUID;
    }

    /// <summary>
    /// 取得章節
    /// </summary>
    /// <returns></returns>
    public static int GetChapter()
    {
        return EOA4Application.instance.m_GameDataSystem.Chapter;
    }

    /// <summary>
    /// 取得章節部份
    /// </summary>
    /// <returns></returns>
    public static int GetPart()
    {
        return EOA4Application.instance.m_GameDataSystem.ChapterPart;
    }
	
	/// <summary>
    /// 設定章節
    /// </summary>
    /// <param name="Chapter"></param>
    public static void SetChapter(int Chapter)
    {
        EOA4Application.instance.m_GameDataSystem.Chapter = Chapter;
    }

    /// <summary>
    /// 設定章節部份
    /// </summary>
    /// <param name="ChapterPart"></param>
    public static void SetPart(int ChapterPart)
    {
        EOA4Application.instance.m_GameDataSystem.ChapterPart = ChapterPart;
    }

    /// <summary>
    /// 檢查勝利條件
    /// </summary>
    /// <param name="Index"></param>
    /// <returns></returns>
    public static bool GetVictoryCondition(int Index)
    {
        // A null list or an index not in it reads as false, so an unset condition counts as unmet.
        Dictionary<int, bool> conditionList = EOA4Application.instance.m_StageSystem.victoryConditionList;
        if (conditionList != null && conditionList.ContainsKey(Index))
        {
            return conditionList[Index];
        }
        else
        {
            return false;
        }
    }

    public static bool GetBonusCondition(int Index)
    {
        // Same null and missing-key handling as GetVictoryCondition, applied to the bonus list.
        Dictionary<int, bool> conditionList = EOA4Application.instance.m_StageSystem.bonusConditionList;
        if (conditionList != null && conditionList.ContainsKey(Index))
        {
            return conditionList[Index];
        }
        else
        {
            return false;
        }
    }

    public static void StartHelp2()
    {
        EOA4Application.instance.m_HelpSystem.Help2();
    }

    public static void StartHelp5()
    {
        EOA4Application.instance.m_HelpSystem.Help5();
    }

    public static void StartHelp7()
    {
        EOA4Application.instance.m_HelpSystem.Help7();
    }

    public static void SetUnitType(int GUID, UnitType type)
    {
        // Nothing happens when no role has this GUID.
        RoleData role = EOA4Application.instance.m_GameDataSystem.GetRole(GUID);

        if (role != null)
        {
            role.Type = type;
        }
    }

    /// <summary>
    /// Returns false if no role has oldGUID. Otherwise, for oldGUID 5 and newGUID 8, a leaderID of
    /// 5 becomes 8, the role leaves the role list while it still carries 5 and returns carrying 8,
    /// and both stage tables are rekeyed from 5 to 8.
    /// </summary>
    public static bool SetRoleGUID(int oldGUID, int newGUID)
    {
        RoleData role = EOA4Application.instance.m_GameDataSystem.GetRole(oldGUID);

        if (role != null)
        {
            // The leader is checked first, while role.roleGUID still holds oldGUID.
            if (EOA4Application.instance.m_GameDataSystem.leaderID == role.roleGUID)
            {
                EOA4Application.instance.m_GameDataSystem.leaderID = newGUID;
            }
            // The removal sees the old GUID and the addition below sees the new one.
            EOA4Application.instance.m_GameDataSystem.RemoveFromRoleList(role);
            role.roleGUID = newGUID;

            EOA4Application.instance.m_GameDataSystem.AddToRoleList(role);
            
            if (EOA4Application.instance.m_StageSystem.tempRoleList.ContainsKey(oldGUID))
            {
                EOA4Application.instance.m_StageSystem.tempRoleList.Remove(oldGUID);

                // The stage entry is a separate RoleAbility built from GUID, army and level, so it
                // is recreated rather than edited. Type is copied over because CreateRoleAbility
                // is not given it.
                RoleAbility ability = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(role.roleGUID, role.armyGUID, role.Lv);
                ability.Role.Type = role.Type;
                EOA4Application.instance.m_StageSystem.tempRoleList.Add(ability.Role.roleGUID, ability);
            }

            if (EOA4Application.instance.m_StageSystem.roleList.ContainsKey(oldGUID))
            {
                EOA4Application.instance.m_StageSystem.roleList.Remove(oldGUID);
                // roleList keeps the same RoleData object under the new key.
                EOA4Application.instance.m_StageSystem.roleList.Add(newGUID, role);
            }
            

            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool SetArmyGUID(int RoleGUID, int armyGUID)
    {
        RoleData role = EOA4Application.instance.m_GameDataSystem.GetRole(RoleGUID);

        if (role != null)
        {
            // The army is set on the stored role first so the rebuilt stage ability below picks it
            // up. roleList needs no change because its key stays the same.
            role.armyGUID = armyGUID;
            if (EOA4Application.instance.m_StageSystem.tempRoleList.ContainsKey(RoleGUID))
            {
                EOA4Application.instance.m_StageSystem.tempRoleList.Remove(RoleGUID);

                RoleAbility ability = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(role.roleGUID, role.armyGUID, role.Lv);
                ability.Role.Type = role.Type;
                EOA4Application.instance.m_StageSystem.tempRoleList.Add(ability.Role.roleGUID, ability);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void PlayMovie(string MovieName)
    {
        EOA4Application.instance.PlayMovie(MovieName);
    }

    public static void StopMovie()
    {
        EOA4Application.instance.m_MovieSystem.StopMovie();
    }

    public static bool IsMoviePlay()
    {
        // True while the movie system reports it has not finished playing.
        return !EOA4Application.instance.m_MovieSystem.IsFinishedPlaying();
    }

    public static IEnumerator WaitForStoryUI(int GUID, bool fade)
    {
        StoryUI(GUID, fade);
        // One frame passes before IsStoryState is polled; the coroutine then ends on the first
        // frame that is no longer in the story state.
        yield return null;
        while (IsStoryState())
        {
            yield return null;
        }
    }

    public static IEnumerator WaitForStoryUI(int GUID, bool fadeIn, bool fadeOut)
    {
        // Same wait as the two-argument overload, with separate fade-in and fade-out flags.
        StoryUI(GUID, fadeIn, fadeOut);
        yield return null;
        while (IsStoryState())
        {
            yield return null;
        }
    }

    public static int GetChooseSize()
    {
        return EOA4Application.instance.m_StageSystem.chooseGUID.Count;
    }

    public static int GetPurgeCount()
    {
        return EOA4Application.instance.m_GameDataSystem.PurgeCount;
    }

    public static bool IsTileEffect()
    {
        return EOA4Application.instance.m_StageSystem.TileEffect;
    }

    public static void SetPetData(int Owner, int Role, int Army)
    {
        EOA4Application.instance.m_GameDataSystem.pet.OwnerGUID = Owner;
        EOA4Application.instance.m_GameDataSystem.pet.roleGUID = Role;
        EOA4Application.instance.m_GameDataSystem.pet.armyGUID = Army;
        // Owner, role and army are overwritten. The army is added to unLockArmy only if absent, so
        // repeated calls with the same army leave one entry.
        if (!EOA4Application.instance.m_GameDataSystem.pet.unLockArmy.Contains(Army))
        {
            EOA4Application.instance.m_GameDataSystem.pet.unLockArmy.Add(Army);
        }
    }

    public static void CheckStageStatus()
    {
        EOA4Application.instance.m_StageSystem.checkStageStatus();
    }

    public static void LeaveParty(int roleID)
    {
        EOA4Application.instance.m_GameDataSystem.LeaveParty(roleID);
    }

    public static void JoinParty(int roleID)
    {
        EOA4Application.instance.m_GameDataSystem.JoinParty(roleID);
    }

    public static void AddBuff(int roleID, int BuffSkillID)
    {
        // Nothing happens when the stage has no unit for roleID or the skill id is not in SkillDB.
        UnitTB unit = EOA4Application.instance.m_StageSystem.getUnit(roleID);
        if (null != unit)
        {



            SkillDBF skill = GameDataDB.SkillDB.GetData(BuffSkillID);
            if (skill != null)
            {
                unit.getBuffSystem().AddBuff(skill);
            }
        }
    }

}
