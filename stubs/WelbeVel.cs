// Stand-in of the WelbeVel library: the scene singleton, the more-games page and the rating prompt,
// which here open their store pages.
using UnityEngine;

namespace WelbeVel.Common
{
    /// <summary>
    /// The scene's T, or a new object with one when the scene has none.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
    {
        public static T Instance => FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
    }

    public class MoreGamesManager : Singleton<MoreGamesManager>
    {
        public void Show() => Application.OpenURL("market://search?q=pub:ExampleStudio");
    }
}

namespace WelbeVel.Rateme
{
    public class RatemeHandler : WelbeVel.Common.Singleton<RatemeHandler>
    {
        public void ShowNow() => Application.OpenURL("market://details?id=com.examplestudio.crossing");
    }
}
