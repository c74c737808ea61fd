using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows interstitial ads; the scene's one AdsHandler sets Instance when it wakes.
/// </summary>
public class AdsHandler : MonoBehaviour
{
    public static AdsHandler Instance;

    void Awake()
    {
        Instance = this;
    }

    public void LoadAd()
    {
        Advertisement.Show();
    }
}
