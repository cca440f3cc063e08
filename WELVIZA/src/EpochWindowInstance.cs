/*
 * Drives one epoch's window in the epoch selection screen. Initialize stores the epoch and waits
 * for the parent selection window's setup-finished event. Surplus quest-line buttons are then
 * hidden, and each remaining button, matched by index to the epoch's quest lines, gets an animator
 * state and a click handler. A click either starts the quest line at once or opens a confirmation
 * widget, which disables every button until it closes; confirming closes the selection window and
 * starts the quest line.
 */
using SolroLix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Epochs;
using WELVIZA.QuestSystem;

public class EpochWindowInstance : BaseMonoBehaviour
{
    /// <summary>
    /// Editor validation reorders this list; index i pairs with quest line i.
    /// </summary>
    [SerializeField] private List<QuestLineButton> _questLineButtons = new List<QuestLineButton>();
    [SerializeField] private EpochSelectionWindow _selectionWindow;
    [SerializeField] private EpochWidget _questLineWindowPrefab;
    [SerializeField] private Transform _questlineWindowParent;
    private EpochPrototype _epoch;
    private List<Button> _activeButtons = new List<Button>();
    
    public void Initialize(EpochPrototype epoch)
    {
        _selectionWindow = GetComponentInParent<EpochSelectionWindow>();
        // The handler unsubscribes itself on its first call, so the buttons are set up once per
        // Initialize.
        _selectionWindow.OnWindowsSetupFinishedAction += InitializeButtons;
        _epoch = epoch;
    }

    private void InitializeButtons()
    {
        _selectionWindow.OnWindowsSetupFinishedAction -= InitializeButtons;
        SetupQuestLineButtons(_epoch);
        AddListenersToQuestLineButtons();
    }

    private void AddListenersToQuestLineButtons()
    {
        var questLines = _epoch.GetQuestLines();

        // Requires at least as many buttons as the epoch has quest lines.
        for (int i = 0; i < questLines.Count; i++)
        {
            // Copied into a per-iteration local, so each click lambda captures its own quest line
            // rather than the loop counter.
            var questLineProto = questLines[i];
            
            if (_questLineButtons[i].GetSaluteAnimator() != null)
            {
                SetButtonAnimationState(questLineProto, _questLineButtons[i].GetSaluteAnimator());
            }

            var questButton = _questLineButtons[i].GetButton();
            _activeButtons.Add(questButton);
            
            if (_questLineButtons[i].IsSkipConfirmation())
            {
                questButton.onClick.AddListener(() =>
                {
                    // Skipping confirmation starts the quest line without closing the selection
                    // window.
                    SingletonMonoBehaviour<QuestManager>.Instance.StartQuestsAsync(questLineProto).Forget();
                });    
            }
            else
            {
                questButton.onClick.AddListener(() =>
                {
                    InitWidgetForQuestLine(_epoch, questLineProto);
                });
            }
        }
    }

    private void SetButtonAnimationState(QuestLineAssetReference prototype, Animator animator)
    {
        if (prototype.IsLocked)
        {
            animator.SetTrigger("Disabled");
        }
        else
        {
            animator.SetTrigger("Available");
        }

        // Active is set on top of Disabled or Available when this quest line is the one last
        // recorded.
        if (SingletonMonoBehaviour<LastQuestLineObserver>.Instance.GetLastQuestLine() == prototype.Id)
        {
            animator.SetTrigger("Active");
        }
    }

    private void SetupQuestLineButtons(EpochPrototype epoch)
    {
        var questLines = epoch.GetQuestLines();
        // For example, 5 buttons and 3 quest lines give 2 surplus. The reversed list hides the
        // last two buttons, so the first three stay paired with the quest lines. A negative count
        // hides nothing.
        var surplusButtonCount = _questLineButtons.Count - questLines.Count;
        var buttonList = Enumerable.Reverse(_questLineButtons).ToList();
        for (int i = 0; i < surplusButtonCount; i++)
        {
            buttonList[i].gameObject.SetActive(false);
        }
    }

    private void InitWidgetForQuestLine(EpochPrototype epochPrototype, QuestLineAssetReference config)
    {
        // The widget is parented to the selection window, not to this instance.
        var instance = Instantiate(_questLineWindowPrefab.gameObject, _selectionWindow.transform).GetComponent<EpochWidget>();
        instance.Initialize(epochPrototype, config, OnSelected, OnWidgetClose);
        _activeButtons.ForEach(btn => btn.interactable = false);
    }

    private void OnSelected(QuestLineAssetReference prototype)
    {
        _selectionWindow.Close();
        SingletonMonoBehaviour<QuestManager>.Instance.StartQuestsAsync(prototype).Forget();
    }

    private void OnWidgetClose(EpochWidget widget)
    {
        Destroy(widget.gameObject);
        _activeButtons.ForEach(btn => btn.interactable = true);
    }
    
    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();

        var buttons = GetComponentsInChildren<QuestLineButton>();
        // SortByPriority sets the order, and so the index each button pairs with.
        _questLineButtons = buttons.SortByPriority().OfType<QuestLineButton>().ToList();
    }
}
