/*
 * Runs a task of finding hidden objects. On activation it publishes a registration message
 * carrying itself, optionally opens a start dialog and starts a hint coroutine. That coroutine
 * marks a random unfound object with an arrow after a random idle delay. Each interaction with a
 * HiddenObject asset removes it from the list and restarts the delay; when the list empties, the
 * task completes at once, or after the end dialog when an end speech is set. Subscriptions live
 * between OnEnable and OnDisable, and the hint coroutine stops on disable, deactivation and
 * completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;
using SolroLix.Extensions;
using SolroLix.Helpers;

/// <summary>
/// Задание показать скрытые предметы.
/// </summary>
public class HiddenObjectsTask : Task<HiddenObjectsTaskPrototype>
{
    /// <summary>
    /// Handle of the hint coroutine, kept only so the coroutine can be stopped.
    /// </summary>
    private Coroutine _playerInactivity;
    /// <summary>
    /// Real-time moment, unaffected by time scale, after which the next hint may show.
    /// </summary>
    private float _nextHelpTimeStamp;
    private IDisposable[] _disposables;
    /// <summary>
    /// Holds Complete while the end dialog is open; an EndDialogMessage runs it.
    /// </summary>
    private Action _endDialogAction;

    private void OnEnable() => _disposables = new IDisposable[]
    {
        MessageUtility.Subscribe<InteractWithAssetMessage>(OnMessage),
        MessageUtility.Subscribe<EndDialogMessage>(OnMessage)
    };

    private void OnDisable()
    {
        _disposables?.Dispose();
        _disposables = null;

        StopHelperCoroutine();
    }

    private void OnMessage(InteractWithAssetMessage message) => RemoveHiddenObject(message.Asset);

    private void OnMessage(EndDialogMessage message) => _endDialogAction?.Invoke();

    public override void Activate()
    {
        base.Activate();

        new RegisterHiddenObjectsMessage(this).Publish();

        if (AssetModel.GetStartSpeech == null)
        {
            _playerInactivity = StartCoroutine(Helper());
            return;
        }

        Instantiate(SingletonMonoBehaviour<GameAssetsManager>.Instance.DefaultMiniGameHelperDialog)
           .GetComponent<HelperFungusDialog>().Init(AssetModel.GetStartSpeech);

        _playerInactivity = StartCoroutine(Helper());
    }

    /// <summary>
    /// A task activated again (its location loaded again) registers its objects anew, so the
    /// ones registered before and their hint loop go.
    /// </summary>
    public override void Deactivate()
    {
        StopHelperCoroutine();
        _hiddenObjects.Clear();
        base.Deactivate();
    }

    /// <summary>
    /// For example, with MinTimeForHelp 10 and MaxTimeForHelp 20, a find at 100 s puts the next
    /// hint between 110 and 120 s of real time.
    /// </summary>
    private void SetNewAwaitStamp(float time) => _nextHelpTimeStamp = time +
        UnityEngine.Random.Range(AssetModel.MinTimeForHelp, AssetModel.MaxTimeForHelp);

    private IEnumerator Helper()
    {
        if (AssetModel.HelpWithFirstItem)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            var item = GetRandomItem();
            HighlightItem(item);
        }

        SetNewAwaitStamp(GetCurrentTime());
        while (true)
        {
            // No new hint is given while an arrow is still shown; a highlighted object stops
            // counting once it is found and removed from the list.
            if (_hiddenObjects.Any(item => item._isHighLighted))
                yield return _waitForEndOfFrame;
            else if (UnityEngine.Time.realtimeSinceStartup < _nextHelpTimeStamp)
                yield return _waitForEndOfFrame;
            else
            {
                var item = GetRandomItem();

                // A null pick ends the hint loop for good.
                if (item == null)
                    yield break;

                HighlightItem(item);

                yield return _waitForEndOfFrame;
            }
        }
    }

    private float GetCurrentTime() => UnityEngine.Time.realtimeSinceStartup;

    private void HighlightItem(HiddenObject item)
    {
        Instantiate(AssetModel.TutorialArrow, item.gameObject.transform);
        item._isHighLighted = true;
    }

    /// <summary>
    /// Picks only among objects not yet marked.
    /// </summary>
    private HiddenObject GetRandomItem() => _hiddenObjects.Where(i => !i._isHighLighted).GetRandom();

    public void AddHiddenObject(HiddenObject hiddenObject) => _hiddenObjects.Add(hiddenObject);

    /// <summary>
    /// Убирает скрытый предмет.
    /// </summary>
    private void RemoveHiddenObject(IInteractableWorldObjectAsset interactableAsset)
    {
        if (interactableAsset is not HiddenObject hiddenObject)
            return;

        _hiddenObjects.Remove(hiddenObject);
        SetNewAwaitStamp(GetCurrentTime());
        CheckTaskCompletion();
    }

    private void CheckTaskCompletion()
    {
        if (_hiddenObjects.Count > 0)
            return;

        if (AssetModel.GetEndSpeech == null)
        {
            Complete();
            return;
        }

        // Complete runs when the dialog ends and removes itself from the action, so later dialog
        // ends do nothing.
        _endDialogAction += Complete;

        Instantiate(SingletonMonoBehaviour<GameAssetsManager>.Instance.DefaultMiniGameHelperDialog)
           .GetComponent<HelperFungusDialog>().Init(AssetModel.GetEndSpeech);
    }

    protected override void Complete()
    {
        _endDialogAction -= Complete;
        StopHelperCoroutine();
        base.Complete();
    }

    private void StopHelperCoroutine()
    {
        if (_playerInactivity != null)
            StopCoroutine(_playerInactivity);
    }

    private readonly YieldInstruction _waitForEndOfFrame = new WaitForEndOfFrame();
    private List<HiddenObject> _hiddenObjects = new();
}
