/*
 * Stores one log line with its type, text and a UTC creation time.
 */
using System;
using UnityEngine;

internal class LogMessage
{
    public LogType Type { get; set; }

    public DateTime Time { get; set; }

    public string Message { get; set; }

    public LogMessage(LogType type, string message)
    {
        Type = type;
        Message = message;
        Time = DateTime.UtcNow;
    }
}
