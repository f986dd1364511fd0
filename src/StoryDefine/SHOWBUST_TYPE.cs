/*
 * Whether a story step shows the busts (StoryDBF.ShowBust). 0 keeps the previous setting.
 */
namespace StoryDefine
{
	public enum SHOWBUST_TYPE
	{
		SameAsPrevious = 0,
		Show = 1,
		Mark = 2,
	}
}
