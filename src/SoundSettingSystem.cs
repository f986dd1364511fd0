/*
 * Keeps the volume settings (SoundSetting); the one made last is Instance, which
 * MusicControlSystem reads its volumes from.
 */
public class SoundSettingSystem
{
    public static SoundSettingSystem Instance { get; private set; }

    private SoundSetting m_SoundSetting;

    public void Initialize()
    {
        m_SoundSetting = new SoundSetting();
        Instance = this;
    }

    public SoundSetting GetSoundSetting()
    {
        return m_SoundSetting;
    }

    /// <summary>
    /// The sound effect volume, 0 to 1.
    /// </summary>
    public float GetEffectVolume()
    {
        return m_SoundSetting.m_EffectVolumeRate / 100f;
    }
}
