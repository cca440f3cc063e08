/*
 * Task prototype naming a target scene and an optional transition prefab, and exposing the scene
 * through IChangeScene. Editor validation looks for a Flowchart on the transition prefab and
 * checks each selected block for WaitForTransition commands. Zero or two pass. More than two only
 * log an error. Exactly one logs an error, adds a new WaitForTransition component to the prefab
 * and appends it to the block.
 */
using System;
using System.Linq;
using Fungus;
using UnityEngine;
using SolroLix.Architecture;
using WELVIZA.Helper;
using WELVIZA.QuestSystem;
using SolroLix.Extensions;

public class TaskNewLocationPrototype : TaskPrototype,IChangeScene
{
    [SerializeField] private GameSceneSO _location;
    [SerializeField] private BaseTransition _transitionPrefab;

    public GameSceneSO Location => _location;

    public BaseTransition TransitionPrefab => _transitionPrefab;

    public GameSceneSO GetSceneSO()
    {
        return _location;
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        
        // Null is also guarded inside CheckTransitPrefab, so both checks must agree.
        if (_transitionPrefab.IsNullOrDefault() == false)
        {
            CheckTransitPrefab();
        }
    }

    private void CheckTransitPrefab()
    {
        if (_transitionPrefab.IsNullOrDefault())
        {
            return;
        }

        if (_transitionPrefab.gameObject.TryGetComponent(out Flowchart fc) == false)
        {
            return;
        }

        // Only the Flowchart's selected blocks are checked, not every block.
        foreach (Block block in fc.SelectedBlocks)
        {
            CheckFlowchartBlock(block);
        }
    }

    private void CheckFlowchartBlock(Block block)
    {
        if (block.CommandList.IsNullOrDefault())
        {
            return;
        }

        // Counts WaitForTransition commands in the block; a count of 1 skips both early returns
        // and reaches the repair path below.
        int transitionCallAmount = block.CommandList.Count(c=> c is WaitForTransition);

        if (transitionCallAmount == 0 || transitionCallAmount == 2)
        {
            return;
        }
        
        if (transitionCallAmount > 2)
        {
            Debug.LogError($"[{GetType()}]<color=red> Wrong usage of transition. Need to have 2 call. But have {transitionCallAmount} in {_transitionPrefab.name}</color>", this);
            return;
        }

        Debug.LogError($"[{GetType()}]<color=red>NEED RE-SAVE BY HANDS!!!! Fix cutscene. WaitForTransition in {_transitionPrefab.name}</color>", this);
        GameObject prefab = _transitionPrefab.gameObject;
        // The new command is wired to the prefab's CutsceneTransition and is not saved here; the
        // logged message says the prefab must be re-saved by hand.
        WaitForTransition wait = prefab.AddComponent<WaitForTransition>().Initialize(prefab.GetComponent<CutsceneTransition>());
        block.CommandList.Add(wait);
    }
}
