using UnityEngine;

/// <summary>
/// Game analytics events. There is no analytics service here, so each event goes to the game log.
/// </summary>
public static class StatisticManager
{
    public static void SendOnAppReady() => Send("app_ready");
    public static void SendOnQuestLineStart() => Send("quest_line_start");
    public static void SendOnQuestLineRestart() => Send("quest_line_restart");
    public static void SendOnQuestLineComplete() => Send("quest_line_complete");

    private static void Send(string eventName) => Debug.Log($"[Statistic] {eventName}");
}
