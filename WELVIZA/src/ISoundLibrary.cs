using UnityEngine;

/// <summary>
/// Finds a clip by its cell name.
/// </summary>
public interface ISoundLibrary
{
    AudioClip GetAudioClip(string cellName);
}
