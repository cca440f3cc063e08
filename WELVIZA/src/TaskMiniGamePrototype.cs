/*
 * Task prototype holding the mini-game that TaskMiniGame asks to start.
 */
using UnityEngine;
using WELVIZA.QuestSystem;

public class TaskMiniGamePrototype : TaskPrototype
{
    [SerializeField] protected MiniGamePrototype _miniGameProto;
    public MiniGamePrototype MiniGameProto => _miniGameProto;
}
