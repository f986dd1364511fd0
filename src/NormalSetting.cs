/*
 * The game settings of settings.ini's [Game] section, set to their defaults at first.
 */
using System.Globalization;
using UnityEngine;

public class NormalSetting
{
    public bool m_bSupSkillShow = UISystemSetting.DefaultSupSkill;
    public Vector2 m_UICommandPosition;
    public bool m_bGridLineSwitch = UISystemSetting.DefaultGridLine;
    public bool m_bAutoPlayUIStory = UISystemSetting.DefaultAutoPlayStory;
    public bool m_bNeverGameOver = UISystemSetting.DefaultNeverGameOver;
    public bool m_bEndRoundAsk = UISystemSetting.DefaultEndRoundAsk;
    public ENUM_LanguageType m_LastUseLanguage = GetDeviceLocalization();

    /// <summary>
    /// The language of the machine's user interface culture; English for any other language.
    /// </summary>
    public static ENUM_LanguageType GetDeviceLocalization()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        switch (culture.TwoLetterISOLanguageName)
        {
            case "zh":
                return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") || culture.Name.EndsWith("MO")
                    ? ENUM_LanguageType.TraditionalChinese : ENUM_LanguageType.SimplifiedChinese;
            case "ja":
                return ENUM_LanguageType.Japanese;
            default:
                return ENUM_LanguageType.English;
        }
    }
}
