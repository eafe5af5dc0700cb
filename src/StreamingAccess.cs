using System.IO;
using UnityEngine;

/// <summary>
/// Reads files under the streaming assets folder.
/// </summary>
public static class StreamingAccess
{
    /// <summary>
    /// The text of the file at path, relative to the streaming assets folder.
    /// </summary>
    public static string GetText(string path)
    {
        return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, path));
    }

    /// <summary>
    /// Whether the file at path, relative to the streaming assets folder, exists.
    /// </summary>
    public static bool FileExists(string path)
    {
        return File.Exists(Path.Combine(Application.streamingAssetsPath, path));
    }
}
