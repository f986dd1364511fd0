/*
 * Speech box of a story step (StoryDBF.DialogueBoxType). 0 keeps the previous one.
 */
namespace StoryDefine
{
	public enum DIALOGUEBOX_TYPE
	{
		SameAsPrevious = 0,
		Generally = 1,
		Think = 2,
		Shout = 3,
	}
}
