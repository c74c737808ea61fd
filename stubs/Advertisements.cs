// Stand-in of the Unity ad service (UnityEngine.Advertisements): no ad network here, so an ad
// shown is only printed.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show() => Console.WriteLine("ad: interstitial shown (ad service stand-in)");
    }
}
