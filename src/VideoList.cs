/// <summary>
/// Pairs a video name with a quality setting type, where None is -1 and Game_medium therefore is 0.
/// </summary>
public enum Enum_QuilitySettingType
{
	None = -1,
	Game_medium
}

public class VideoList
{
	public string Name;
	public Enum_QuilitySettingType Type;

}
