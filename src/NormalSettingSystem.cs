/*
 * Keeps the game settings (NormalSetting) that settings.ini and the settings screen read and write.
 */
public class NormalSettingSystem
{
    private NormalSetting m_NormalSetting;

    public void Initialize()
    {
        m_NormalSetting = new NormalSetting();
    }

    public NormalSetting GetNormalSetting()
    {
        return m_NormalSetting;
    }
}
