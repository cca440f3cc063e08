/*
 * Maps cutscene cue names to audio clips that are looked up by name. In the editor it fills an
 * empty list with cells named by a fixed set of default keys. GetAudioClip returns the clip of the
 * first cell whose name matches, or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;

[AddComponentMenu("Sounds/Cutscene Sound Library")]
public class CutsceneSoundLibrary : BaseMonoBehaviour, ISoundLibrary
{
    [SerializeField]
    private List<SoundCell> _soundList = new List<SoundCell>();

    public AudioClip GetAudioClip(string cellName)
    {
        // Equals on strings is an exact, case-sensitive match. The null-conditional yields null
        // when no cell matches, so callers must handle a missing clip.
        return _soundList
            .FirstOrDefault(c => c.cellName.Equals(cellName))
            ?.cellClip;
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        
        // Seeding runs only while the list is empty, so a list that already holds any cell is left
        // untouched by validation.
        if(_soundList.Count != 0) return;
        foreach (var key in GetDefaultKeys())
        {
            TryAddDefaultSound(key);
        }
	
        SaveChanges();
    }

    private void TryAddDefaultSound(string key)
    {
        // Skips a key that already has a cell, so seeded names stay unique.
        if (_soundList.Any(c => c.cellName.Equals(key)))
        {
            return;
        }

        _soundList.Add(new SoundCell { cellName = key });
    }

    private static IEnumerable<string> GetDefaultKeys()
    {
        const string cutscenePrefix = "frame_";
        const string cutsceneSuffix = "_in";
        // Eleven keys: frame_0, frame_1_in through frame_9_in, then frame_10 with no suffix.
        return new []
        {
            cutscenePrefix + "0",
            cutscenePrefix + "1" + cutsceneSuffix,
            cutscenePrefix + "2" + cutsceneSuffix,
            cutscenePrefix + "3" + cutsceneSuffix,
            cutscenePrefix + "4" + cutsceneSuffix,
            cutscenePrefix + "5" + cutsceneSuffix,
            cutscenePrefix + "6" + cutsceneSuffix,
            cutscenePrefix + "7" + cutsceneSuffix,
            cutscenePrefix + "8" + cutsceneSuffix,
            cutscenePrefix + "9" + cutsceneSuffix,
            cutscenePrefix + "10"
        };
    }
}
