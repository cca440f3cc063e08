using UnityEngine;

/// <summary>
/// Task prototype of a dialogue with a character, started at once or by clicking the character.
/// </summary>
public class DialogTaskPrototype : TaskPrototype
{
    [SerializeField] private bool _needClickToStart;
    [SerializeField] private GameObject _dialogPref;
    [SerializeField] private CharacterPrototype _character;

    public bool NeedClickToStart => _needClickToStart;
    public GameObject DialogPref => _dialogPref;
    public CharacterPrototype Character => _character;
}
