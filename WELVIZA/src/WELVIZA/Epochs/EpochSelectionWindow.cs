/*
 * Builds a paged window with one view per epoch and keeps its title in step with the visible page.
 * Initialize sorts the epochs by priority, creates one view per epoch from the prefab at the same
 * index, and hooks two handlers to the ScrollSnap page-change event. The first page change runs
 * StartInit once, which jumps to the epoch that holds the player's last quest line. Every page
 * change rewrites the title from the sorted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using WELVIZA.Architecture.Addressables;
using WELVIZA.QuestSystem;
using WELVIZA.Windows;
using SolroLix.Helpers;

namespace WELVIZA.Epochs
{
    public class EpochSelectionWindow : BaseWindow
    {
        [SerializeField] private Transform _epochWindowParent;
        [SerializeField] private Button _leftScrollButton;
        [SerializeField] private Button _rightScrollButton;
        /// <summary>
        /// Prefab i is paired with the i-th sorted epoch, so this list needs at least as many
        /// entries as there are epochs.
        /// </summary>
        [SerializeField] private List<GameObject> _epochWindowPrefabs = new List<GameObject>();
        [SerializeField] private TMP_Text _epochTitle;

        /// <summary>
        /// Filled from the children by OnEditorValidate rather than in the inspector.
        /// </summary>
        [HideInInspector, SerializeField] private ScrollSnap _scrollSnap;
        /// <summary>
        /// Page order matches this order, since the views are created by walking the list.
        /// </summary>
        List<EpochPrototype> _sortedEpochs = new List<EpochPrototype>();

        public event Action OnWindowsSetupFinishedAction;

        public void Initialize(IEnumerable<EpochPrototype> ages)
        {
            // StartInit removes itself on its first run, while the title handler stays hooked for
            // every later page change.
            _scrollSnap.onPageChange += StartInit;
            _scrollSnap.onPageChange += UpdateEpochTitleText;
            // OfType drops any sorted item that is not an EpochPrototype before the list is
            // stored.
            _sortedEpochs = ages.SortByPriority().OfType<EpochPrototype>().ToList();
            
            for (int i = 0; i < _sortedEpochs.Count; i++)
            {
                var epochlistGo = Instantiate(_epochWindowPrefabs[i], _epochWindowParent);
                var epochWindowInstance = epochlistGo.GetComponent<EpochWindowInstance>();
                epochWindowInstance.Initialize(_sortedEpochs[i]);
            }

            // Fires after every epoch view exists and is initialized.
            OnWindowsSetupFinishedAction?.Invoke();
        }

        /// <summary>
        /// Handles only the first page change, then moves to the current epoch's page, or to page 0
        /// if no epoch owns the last quest line.
        /// </summary>
        private void StartInit(int page)
        {
            _scrollSnap.onPageChange -= StartInit;
            var epoch = FindCurrentEpoch(SingletonMonoBehaviour<LastQuestLineObserver>.Instance.GetLastQuestLine());
            if (epoch == null)
            {
                _scrollSnap.ChangePage(0);
                return;
            }
            // The epoch comes from _sortedEpochs, so IndexOf gives a valid page index.
            _scrollSnap.ChangePage(_sortedEpochs.IndexOf(epoch));
        }

        /// <summary>
        /// Returns the first sorted epoch that has a quest line with this id, or null if none does.
        /// </summary>
        private EpochPrototype FindCurrentEpoch(int questLineId)
        {
            foreach (var epoch in _sortedEpochs)
            {
                foreach (var questLine in epoch.GetQuestLines())
                {
                    if (questLine.Id == questLineId)
                        return epoch;
                }
            }
            return null;
        }

        private void UpdateEpochTitleText(int page)
        {
            // The page number indexes the sorted list directly; for example, page 2 shows the
            // title of the third epoch by priority.
            _epochTitle.text = _sortedEpochs[page].Title;
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            _scrollSnap = GetComponentInChildren<ScrollSnap>();
        }
    }
}
