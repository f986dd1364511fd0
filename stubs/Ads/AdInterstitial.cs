// Stand-in for the ad plug-in's interstitial: the full-screen ad requested and shown to unpaid players
// around loading screens. It requests and shows nothing.
using UnityEngine;

public class AdInterstitial : MonoBehaviour
{
    public static AdInterstitial ins;

    void Awake()
    {
        ins = this;
        DontDestroyOnLoad(gameObject);
    }

    public void RequestInterstitial() { }

    public void ShowInterstitial() { }

    public void SwitchInterstitialRequestbyEventTrigger() { }
}
