using System.IO;

/// <summary>
/// Appends log messages, one line each, to a file named after the session start time in the
/// given directory.
/// </summary>
internal class FileWriter
{
    private readonly string _path;

    public FileWriter(string directory)
    {
        _path = Path.Combine(directory, $"log_{System.DateTime.UtcNow:yyyy-MM-dd_HH-mm-ss}.txt");
    }

    public void Write(LogMessage message)
    {
        File.AppendAllText(_path, $"{message.Time:yyyy-MM-dd HH:mm:ss.fff} [{message.Type}] {message.Message}\n");
    }
}
