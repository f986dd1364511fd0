/*
 * Kind of a story step (StoryDBF.EventType): which page UIStory shows. 0 keeps the previous one.
 */
namespace StoryDefine
{
	public enum EVENT_TYPE
	{
		SameAsPrevious = 0,
		SameAsDialogue1 = 1,
		SameAsDialogue2 = 2,
		SameAsStory = 3,
		SameAsBackground = 4,
	}
}
