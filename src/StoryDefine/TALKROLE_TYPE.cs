/*
 * Who speaks in a story step (StoryDBF.TalkRole): nobody named, or the left, middle or right
 * role (UIHelp reads 2, 3 and 4 as left, middle and right). 0 keeps the previous speaker.
 */
namespace StoryDefine
{
	public enum TALKROLE_TYPE
	{
		SameAsPrevious = 0,
		Unmanned = 1,
		Left = 2,
		Middle = 3,
		Right = 4,
	}
}
