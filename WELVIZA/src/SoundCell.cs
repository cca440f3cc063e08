using System;
using UnityEngine;

/// <summary>
/// A named clip of a sound library.
/// </summary>
[Serializable]
public class SoundCell
{
    public string cellName;
    public AudioClip cellClip;
}
