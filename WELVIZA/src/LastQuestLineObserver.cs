/*
 * Remembers the Id of the most recently changed quest line. While enabled, it listens for
 * QuestLineChangedMessage and saves the Id through a save-data controller keyed by a hash of the
 * type name. GetLastQuestLine reads the Id back.
 */
using System;
using UnityEngine;
using WELVIZA.Epochs;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using SolroLix.Extensions;
using SolroLix.Helpers;
using SolroLix.Preservation;

[Serializable]
public class QuestLineSaveData : IUniqueUnit
{
    /// <summary>
    /// Animator.StringToHash turns the type name into an int that is used as the save key.
    /// </summary>
    public static int UniqId => Animator.StringToHash(nameof(QuestLineSaveData));
    public int Id => UniqId;
    
    public int lastQuestlineId;
}

public class LastQuestLineObserver : SingletonMonoBehaviour<LastQuestLineObserver>
{
    private QuestLineSaveData Data
    {
        get
        {
            // The controller is created lazily on first access, with a new record as the default.
            if (_dataController.IsNullOrDefault())
            {
                _dataController = new SaveDataController<QuestLineSaveData>(QuestLineSaveData.UniqId, CreateDefaultData);
            }
            
            return _dataController.GetData();
        }
    }

    private IDisposable _disposable;
    private SaveDataController<QuestLineSaveData> _dataController;

    private QuestLineSaveData CreateDefaultData()
    {
        return new QuestLineSaveData();
    }
    
    private void OnEnable()
    {
        _disposable = MessageUtility.Subscribe<QuestLineChangedMessage>((message) => OnMessage(message));
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
    }

    private void OnMessage(QuestLineChangedMessage message)
    {
        Data.lastQuestlineId = message.ID;
        // Reading Data on the line above has already created _dataController, so it is non-null
        // here.
        _dataController.SaveData();
    }
    
    public int GetLastQuestLine()
    {
        // A freshly created default record holds 0.
        return Data.lastQuestlineId;
    }
}
