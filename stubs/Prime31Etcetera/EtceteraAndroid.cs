// Stand-in for Prime31's Etcetera plugin for Android (EtceteraAndroid): local notifications and the rate-app prompt
// are logged; scheduleNotification returns increasing ids.
using UnityEngine;

public static class EtceteraAndroid
{
    static int _lastId;

    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
    {
        Debug.Log("Notification scheduled: " + title + " / " + subtitle + " in " + secondsFromNow + "s");
        return ++_lastId;
    }

    public static void cancelNotification(int notificationId) => Debug.Log("Notification cancelled: " + notificationId);

    public static void askForReviewNow(string title, string message, bool isAmazonAppStore) =>
        Debug.Log("Review prompt: " + title + " / " + message + (isAmazonAppStore ? " (Amazon Appstore)" : " (Google Play)"));
}
