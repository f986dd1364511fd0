/*
 * Keeps the video settings (QualitySetting) and applies them: the quality level to the engine, the
 * fog to each loaded scene, and a change of the screen size to the screenshot buffer.
 */
using UnityEngine;

public class QualitySettingSystem
{
    private static QualitySettingSystem m_Instance;

    public static QualitySettingSystem Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new QualitySettingSystem();
            }
            return m_Instance;
        }
    }

    private QualitySetting m_QualitySet = new QualitySetting();
    private int m_ScreenWidth = Screen.width;
    private int m_ScreenHeight = Screen.height;

    private QualitySettingSystem()
    {
        m_QualitySet.Reset();
    }

    /// <summary>
    /// Takes the level that the first start's benchmark chose for the machine.
    /// </summary>
    public static void AutoChooseQualityLevel()
    {
        Instance.m_QualitySet.m_QualitySetting = (Enum_QualitySettingType)ChooseQualityTool.GetQualityLevel();
        QualitySettings.SetQualityLevel((int)Instance.m_QualitySet.m_QualitySetting);
    }

    public QualitySetting GetQualitySet()
    {
        return m_QualitySet;
    }

    public void Update()
    {
        if (Screen.width != m_ScreenWidth || Screen.height != m_ScreenHeight)
        {
            m_ScreenWidth = Screen.width;
            m_ScreenHeight = Screen.height;
            EOA4Application.instance.ReSize();
        }
    }

    public void UpdateGameQuality()
    {
        QualitySettings.SetQualityLevel((int)m_QualitySet.m_QualitySetting);
        UpdateSceneQuality();
    }

    /// <summary>
    /// Applies the options that the settings screen changes.
    /// </summary>
    public void UpdateGameQuality2()
    {
        UpdateSceneQuality();
    }

    public void UpdateSceneQuality()
    {
        RenderSettings.fog = m_QualitySet.m_EnableFog;
    }
}
