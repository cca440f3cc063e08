/*
 * Runs one quest line at a time and answers questions about saved epoch progress. StartQuests
 * builds a memento that holds the progress bar, builds a controller on that memento, and loads the
 * memento's scene. Scene-loaded and scene-unload messages for that scene then activate the
 * controller one frame-end later, or deactivate it. Subscriptions are set up through Initialize
 * from Start and renewed by OnEnable and OnDisable. Sync replaces the locally saved progress for
 * one epoch id with data fetched from the server.
 */
using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using WELVIZA;
using WELVIZA.Epochs;
using WELVIZA.Helper;
using WELVIZA.Messages;
using WELVIZA.Networking;
using WELVIZA.Networking.Helpers;
using WELVIZA.Quests;
using WELVIZA.QuestSystem;
using WELVIZA.UiElements;
using SolroLix.Extensions;
using SolroLix.Helpers;

public class QuestManager : SingletonMonoBehaviour<QuestManager>, IQuestManager
{
    public const int MASTER_EPOCH_ID = 414;

    private IDisposable[]                                        _disposables;
    private ProgressBar                                          _currentProgress;
    private QuestController<QuestLine, QuestLinePrototype> _controller;
    private IQuestMemento                                        _memento;
    private QuestLinePrototype _questLinePrototype;

    private void Start()
    {
        StatisticManager.SendOnAppReady();
        
        Initialize();
    }

    public bool GetEpochState(QuestLinePrototype prototype)
    {
        // Builds a fresh progress controller keyed by the prototype's Id, so the result comes from
        // saved quest data and not from the running _controller.
        var progress = new QuestProgressController<QuestLineData>(prototype.Id);
        return progress.GetQuestData().IsCompleted;
    }
    
    public async UniTask<bool> GetEpochStateAsync(AssetReferenceT<QuestLinePrototype> addressablePrototype)
    {
        QuestLinePrototype questLinePrototype = await AddressableManager.Instance.LoadAssetAsync(addressablePrototype);
        return GetEpochState(questLinePrototype);
    }
    
    public System.Collections.Generic.IEnumerable<int> GetActiveElementsIds()
    {
        // Null until StartQuests has created a memento.
        return _memento?.ElementIds.Values;
    }

    /// <summary>
    /// Main function to launch quest system
    /// </summary>
    /// <param name="prototype"></param>
    public void StartQuests(QuestLinePrototype prototype)
    {
        _questLinePrototype = prototype;

        // Each call replaces the memento and controller, so earlier quest state is dropped.
        // _currentProgress is still null if this runs before Start has called Initialize.
        _memento    = new QuestMemento {
	        ProgressBar = _currentProgress
        };
        _controller = new QuestController<QuestLine, QuestLinePrototype>(prototype, _memento);

        // The scene id is read only after the controller has been built on this memento; NONE
        // throws before any scene load starts.
        if (_memento.GetSceneId() == GameScenes.NONE)
        {
            throw new Exception("SceneID not found. Something wrong");
        }
        
        SceneManager.Instance.LoadScene(_memento.GetSceneId());
    }

    public async UniTask StartQuestsAsync(AssetReferenceT<QuestLinePrototype> addressablePrototype)
    {
        QuestLinePrototype questLinePrototype = await AddressableManager.Instance.LoadAssetAsync(addressablePrototype);
        
        StartQuests(questLinePrototype);
    }

    private void Initialize()
    {
        _currentProgress = gameObject.AddComponent<ProgressBar>();
        
        Subscribe();
    }

    private void Subscribe()
    {
        // Clearing first means the Subscribe calls from both OnEnable and Start leave exactly one
        // pair of handlers.
        Unsubscribe();
        _disposables = new IDisposable[]
        {
            MessageUtility.Subscribe<LoadedSceneMessage>(OnMessage),
            MessageUtility.Subscribe<UnloadSceneMessage>(OnMessage),
        };
    }

    private void Unsubscribe()
    {
        _disposables?.Dispose();
        _disposables = null;
    }

    private void OnEnable()
    {
        Subscribe();
    }

    private void OnDisable()
    {
        Unsubscribe();
    }

    private void OnMessage(UnloadSceneMessage message)
    {
        if(_controller == null)
            return;
        
        // Only messages for the memento's current scene count; loads and unloads of other scenes
        // are ignored.
        if(_memento == null || _memento.GetSceneId() != message.GameSceneSO.Id)
            return;
        
        _controller.Deactivate();
    }

    private void OnMessage(LoadedSceneMessage message)
    {
        Debug.Log($"Scene loaded {message.GameSceneSO.AssetName}");
        if(_controller == null)
            return;
        
        if(_memento == null || _memento.GetSceneId() != message.GameSceneSO.Id)
            return;

        // Activation is put off to the end of the frame through StartActivate, not run inside the
        // message handler.
        StartCoroutine(StartActivate(_controller.Activate));
    }

    private IEnumerator StartActivate(Action action)
    {
        yield return new WaitForEndOfFrame();
        action?.Invoke();
    }

    public ProgressBar GetProgressBar()
    {
        return _currentProgress;
    }

    public QuestLinePrototype QuestLinePrototype => _questLinePrototype;

    public IEnumerator Sync(int epochTutorialId)
    {
        var helper = new EpochRequestHelper();
        EpochData data = null;
        bool waiting = true;
        // Both the success and the failure callback clear waiting; the loop below checks it once
        // per frame end.
        helper.GetEpochData(epochTutorialId, result =>
        {
            data = result;
            waiting = false;
        }, failure =>
        {
            waiting = false;
        });
        
        var wait = new WaitForEndOfFrame();
        while(waiting) yield return wait;

        // A failed request leaves data null, so nothing is written to the saved progress.
        if(data.IsNullOrDefault())
            yield break;

        var questProgressController = new QuestProgressController<QuestLineData>(epochTutorialId);
        (questProgressController.GetQuestData() as QuestLineData).State = data.player_epoch.completed ? Status.Completed : Status.Active;
        questProgressController.GetQuestData().GetSavedIds().Clear();
        questProgressController.GetQuestData().GetSavedIds().AddRange(data.player_epoch.progress);
        questProgressController.Save();
    }
}
