// Stand-in for the ad plug-in's banner: the banner shown to unpaid players on the big map. It shows nothing.
using UnityEngine;

public class AdBanner : MonoBehaviour
{
    public static AdBanner ins;

    void Awake()
    {
        ins = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowBanner() { }

    public void HideBanner() { }
}
