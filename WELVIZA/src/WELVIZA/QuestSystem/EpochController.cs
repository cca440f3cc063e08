/*
 * Runtime state of one epoch, with its status and open stamp kept in saved EpochData. The
 * constructor copies server line states into the quest line references, subscribes to the static
 * quest line event, loads or creates the save record, and marks the first line Ready if the epoch
 * is already open. When a quest line of this epoch completes, the next line becomes Ready; the
 * last line completes the epoch and publishes a message. IHasStatus supplies a forward-only
 * SetStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Epochs;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using SolroLix.Extensions;
using SolroLix.Preservation;

namespace WELVIZA.QuestSystem
{
    public class EpochController : IGameAsset, IHasStatus, IHasPrototype<EpochPrototype>
    {
        private readonly EpochPrototype _prototype;
        private readonly SaveDataController<EpochData> _dataController;

        public int Id => _prototype.Id;
        public string AssetName => _prototype.AssetName;
        public string Title => _prototype.Title;
        public string Description => _prototype.Description;
        /// <summary>
        /// Each write saves right away; reads go through the save controller every time.
        /// </summary>
        public uint OpenStamp
        {
            get => _dataController.GetData().OpenStamp;
            set
            {
                _dataController.GetData().OpenStamp = value;
                _dataController.SaveData();
            }
        }

        public Status Status
        {
            get => _dataController.GetData().Status;
            set
            {
                _dataController.GetData().Status = value;
                _dataController.SaveData();
            }
        }

        public EpochPrototype GetPrototype() => _prototype;

        /// <summary>
        /// A null epochData is allowed: then no server line states are applied.
        /// </summary>
        public EpochController(EpochPrototype prototype, ServerEpochData epochData)
        {
            if (prototype == null)
                throw new NullReferenceException();
            _prototype = prototype;

            // Factory for a first-time save record: open stamp 0 and the prototype's minimal
            // status.
            EpochData InitData() => new EpochData() { Id = _prototype.Id, OpenStamp = 0, Status = _prototype.GetMinStatus() };

            var questLines = _prototype.GetQuestLines();
            InitializeQuestLines(questLines, epochData?.lines);
            
            // Subscribes to the static event shared by all quest lines; OnStateChanged ignores ids
            // that are not in this epoch.
            QuestLinePrototype.OnStateChanged += OnStateChanged;
            
            _dataController = new SaveDataController<EpochData>(_prototype.Id, InitData);
            
            // Depends on enum order: Ready and any later status count as open.
            bool isOpen = _dataController.GetData().Status >= Status.Ready;
            ActivateFirst(isOpen, questLines);
        }

        /// <summary>
        /// Does nothing when the epoch is closed or has no quest lines.
        /// </summary>
        private static void ActivateFirst(bool isOpen, IList<QuestLineAssetReference> questLines)
        {
            if (!isOpen || questLines.Count <= 0) return;
            
            questLines[0].StateChanged(questLines[0].Id, Status.Ready);
        }

        private void InitializeQuestLines(IEnumerable<QuestLineAssetReference> questLines, List<ServerLineData> epochDataLines)
        {
            foreach (var questLine in questLines)
            {
                // Matches server entries by line_id; lines with no entry keep their current state.
                ServerLineData lineData = epochDataLines?.FirstOrDefault(d => d.line_id == questLine.Id);
                if (!lineData.IsNullOrDefault())
                    questLine.StateChanged(questLine.Id, (Status)lineData.line_state);
            }
        }

        private void OnStateChanged(int id, Status state)
        {
            // Only completions move the epoch forward; other state changes are ignored.
            if (state != Status.Completed)
                return;
             
            var questLine = _prototype.GetQuestLines().FirstOrDefault(e => e.Id == id);
            // The event also fires for other epochs' quest lines, which this returns on.
            if (questLine == null) return;

            // Only completing the last storyline of the era completes it; for example, with 3
            // storylines, id at index 2 gives 3 >= 3. Any other one makes the next one Ready.
            int index = _prototype.GetQuestLines().IndexOf(questLine) + 1;
            if(index >= _prototype.GetQuestLines().Count)
                Complete();
            else
                _prototype.GetQuestLines()[index].StateChanged(_prototype.GetQuestLines()[index].Id, Status.Ready);
        }

        /// <summary>
        /// Writes the data directly instead of using the Status property, then saves and announces
        /// completion.
        /// </summary>
        private void Complete()
        {
            _dataController.GetData().Status = Status.Completed;
            _dataController.SaveData();
            
            new EpochCompleteMessage(_prototype).Publish();
        }

        /// <summary>
        /// Called by IHasStatus.SetStatus after the setter has saved; it adds no notification for
        /// epochs.
        /// </summary>
        public void CallStatusChanged(Status status)
        {
        }
    }

    /// <summary>
    /// Save record for one epoch, keyed by Id.
    /// </summary>
    [Serializable]
    public class EpochData : IUniqueUnit
    {
        public uint OpenStamp;
        public Status Status;
        public int Id { get; set; }
    }
    
    /// <summary>
    /// SetStatus is a default method, so callers must cast to IHasStatus to reach it.
    /// </summary>
    public interface IHasStatus
    {
        Status Status {get; set;}
        
        void CallStatusChanged(Status status);

        /// <summary>
        /// Moves only forward by enum order. For example, from Active, asking for Ready returns
        /// Active and changes nothing, while asking for Completed stores Completed and fires
        /// CallStatusChanged.
        /// </summary>
        Status SetStatus(Status newStatus)
        {
            if (Status >= newStatus)
                return Status;

            Status = newStatus;
            CallStatusChanged(Status);
            return Status;
        }
    }
}
