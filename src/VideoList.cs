/// <summary>
/// Pairs a video name with a quality setting type.
/// </summary>
public class VideoList
{
	public string Name;
	public Enum_QualitySettingType Type;

}
