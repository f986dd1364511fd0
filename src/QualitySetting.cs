/*
 * The video settings: the quality level chosen for the machine, the resolution, and the options
 * of settings.ini's [Video] section.
 */
public class QualitySetting
{
    public Enum_QualitySettingType m_QualitySetting = Enum_QualitySettingType.Fantastic;
    public int m_ResolutionWidth;
    public int m_ResolutionHeight;
    public bool m_EnableColor;
    public bool m_EnableFog;

    /// <summary>
    /// Back to the defaults; the quality level stays.
    /// </summary>
    public void Reset()
    {
        m_ResolutionWidth = UISystemSetting.DefaultResolutionW;
        m_ResolutionHeight = UISystemSetting.DefaultResolutionH;
        m_EnableColor = true;
        m_EnableFog = UISystemSetting.DefaultEnableFog;
    }
}
