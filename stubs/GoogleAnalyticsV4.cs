// Stand-in of the GoogleAnalyticsV4 plug-in: a scene component that prints each event instead of
// sending it.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        instance = this;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Console.WriteLine($"analytics: {eventCategory} / {eventAction} / {eventLabel} / {value}");
    }
}
