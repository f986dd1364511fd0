/*
 * Serializable record of whether the quest with QuestGUID is finished.
 */
using UnityEngine;

[System.Serializable]
public class QuestState {
	public int QuestGUID;
	public bool isFinish;
}
