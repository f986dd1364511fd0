/*
 * The volume rates (0 to 100) of settings.ini's [Sound] section, set to their defaults at first.
 */
public class SoundSetting
{
    public int m_MusicVolumeRate = UISystemSetting.DefaultMusicVol;
    public int m_EffectVolumeRate = UISystemSetting.DefaultEffectVol;
    public int m_SpeechVolumeRate = UISystemSetting.DefaultSpeechVol;
    public int m_EnvironmentVolumeRate = UISystemSetting.DefaultMusicVol;
    public int m_MenuVolumeRate = UISystemSetting.DefaultEffectVol;
}
