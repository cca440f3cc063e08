/*
 * Writes every Unity log message to a Logs folder under Application.persistentDataPath. Awake
 * creates the folder if needed and subscribes to logMessageReceived.
 */
using System.IO;
using UnityEngine;

public class Logger : MonoBehaviour
{
    private string _workDirectory;
    private FileWriter _fileWriter;

    private void Awake()
    {
        _workDirectory = Application.persistentDataPath + "/Logs";

        if (!Directory.Exists(_workDirectory)) Directory.CreateDirectory(_workDirectory);

        _fileWriter = new FileWriter(_workDirectory);

        Application.logMessageReceived += OnLogMessageReceived;
    }

    private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        // Only the message text and type are written; the stack trace is dropped.
        _fileWriter.Write(new LogMessage(type, condition));
    }
}
