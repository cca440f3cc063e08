/*
 * Shows the summary window when a quest line finishes. Initialize gathers the line's tasks and
 * adds rewards from completed hidden quests, found through the line's new-location tasks. It then
 * fills the coin, knowledge-magic and hidden-task texts, grants the tapestry, lays out the reward
 * icons, starts the open animation and hides the player. The reward panel ignores clicks until an
 * end-of-animation message arrives; that message re-enables the panel and publishes
 * AfterLaunchMiniGameMessage. Close plays the close animation, shows the player again and grants
 * the line's rewards, and GetReward yields nothing until Initialize has stored the quest line.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Currencies;
using WELVIZA.Epochs;
using WELVIZA.MasterGame;
using WELVIZA.Messages;
using WELVIZA.Movement;
using WELVIZA.QuestSystem;
using WELVIZA.Windows;
using SolroLix.Extensions;
using SolroLix.Helpers;

/// <summary>
/// Окно по завершении квестовой линии.
/// </summary>
public class FinalWindowByQuestLine : BlockWindow, IRewardGranter
{
    /// <summary>
    /// Names of the child objects that OnEditorValidate searches for when the matching text or
    /// image reference is unassigned.
    /// </summary>
    private const string TEXT_SUMMARYCOINS_OBJ = "countCoin";
    private const string TEXT_SUMMARYMAGIC_OBJ = "countMagic";
    private const string TEXT_PROGRESS_OBJ = "countCountHiddenTask";

    private const string START_ANIMATION_NAME = "open";
    private const string CLOSE_ANIMATION_NAME = "close";
    private const string REWARD_IMAGE_NAME = "IconChapter";

    /// <summary>
    /// Format for the hidden-task counter: the completed count, then the total.
    /// </summary>
    private const string TEXT_TEMPLATE = "Скрытые задания: {0}/{1}";

    [SerializeField] private Button _buttonClose;
    [SerializeField] private TMP_Text _textOfSummaryCoins;
    [SerializeField] private TMP_Text _textOfSummaryMagic;
    [SerializeField] private TMP_Text _progressText;
    [SerializeField] private Animator _animator;

    [SerializeField] private Image _rewardImage;

    /// <summary>
    /// Template slot for the reward icons; its parent holds the slots that CreateUnlockRewards
    /// reuses or clones.
    /// </summary>
    [SerializeField] private FinalWindowByQuestLineUnlockReward _unlockRewardRewardPrefab;

    [SerializeField] private CanvasGroup _rewardCanvasGroup;

    /// <summary>
    /// Invoked at the start of Initialize, before any text or reward is filled in.
    /// </summary>
    public UnityEvent _openWindowClipEvent;

    /// <summary>
    /// Set by Initialize; GetReward returns an empty sequence while it is null.
    /// </summary>
    private QuestLinePrototype _questLinePrototype;

    /// <summary>
    /// Subscription to the end-of-animation message, disposed in OnMessage once the first one
    /// arrives.
    /// </summary>
    private System.IDisposable _endAnimationListener;

    public void Initialize(QuestLinePrototype questLinePrototype)
    {
        _buttonClose.onClick.AddListener(Close);

        _openWindowClipEvent?.Invoke();

        _questLinePrototype = questLinePrototype;
        _rewardImage.sprite = _questLinePrototype.MainReward.Icon;

        List<TaskPrototype> tasks = new List<TaskPrototype>();
        _questLinePrototype.GetCollection().GrabOnlyTyped(ref tasks);

        var rewardDictionaryTask = tasks.CalculateReward();
        var hiddenQuests = FindHiddenQuests(tasks);
        // Hidden-quest rewards are summed over all tasks of every completed hidden quest and added on
        // top of the line's own task rewards.
        var rewardDictionaryHiddenTask = hiddenQuests.Where(hq => hq.IsCompleted).SelectMany(hq => hq.AllTask).CalculateReward();

        // Подсчет магии знания.
        int magic = rewardDictionaryTask[Currency.KnowledgeMagic] + rewardDictionaryHiddenTask[Currency.KnowledgeMagic];
        _textOfSummaryMagic.text = magic.ToString();

        // Текст прогресса.
        if (hiddenQuests.Count > 0)
        {
            int count = hiddenQuests.Count(hq => hq.IsCompleted);

            // For example, three hidden quests with two completed gives "Скрытые задания: 2/3";
            // with no hidden quests, the counter's parent object is hidden instead.
            _progressText.text = string.Format(TEXT_TEMPLATE, count, hiddenQuests.Count);
        }
        else
            _progressText.transform.parent.gameObject.SetActive(false);

        // Сумма монет.
        int coins = rewardDictionaryTask[Currency.Coins] + rewardDictionaryHiddenTask[Currency.Coins];
        _textOfSummaryCoins.text = coins.ToString();

        CreateUnlockRewards();

        _animator.SetTrigger(START_ANIMATION_NAME);

        // Subscribed after the open trigger is set;
        // FinalWindowByQuestLineEvent.SendEndAnimationMessage publishes this message. The player
        // stays hidden until Close.
        _endAnimationListener = MessageUtility.Subscribe<FinalWindowByQuestLineEndAnimationMessage>(OnMessage);
        SingletonMonoBehaviour<Player>.Instance.HidePlayer(true);
    }

    /// <summary>
    /// Получено сообщение о конце анимации.
    /// </summary>
    private void OnMessage(FinalWindowByQuestLineEndAnimationMessage message)
    {
        // Disposing here means only the first end message unlocks the panel, and later ones are
        // not received.
        _endAnimationListener?.Dispose();
        _endAnimationListener = null;
        // Reward icons become clickable only now, after CreateUnlockRewards blocked them.
        _rewardCanvasGroup.blocksRaycasts = true;

        // Разрешить колесо после открытия награды.
        new AfterLaunchMiniGameMessage().Publish();
    }

    /// <summary>
    /// Создать награды, которые обнаружили в игре.
    /// </summary>
    private void CreateUnlockRewards()
    {
        // Выдать гобелен.
        FurnitureInventory.AddInventoryAmount(_questLinePrototype.Id, 1);

        // Eсли нет награды, то не открывать окно.
        _rewardCanvasGroup.blocksRaycasts = false;

        var rewards = _questLinePrototype.RewardsList;
        if (rewards.Any() == false)
        {
            // With no rewards the panel becomes invisible and stays non-clickable, but the
            // tapestry above has still been granted.
            _rewardCanvasGroup.alpha = 0.0f;
            return;
        }

        // Children of the template's parent, the template included, are reused in order; only
        // rewards beyond that count get new clones.
        Transform parent = _unlockRewardRewardPrefab.transform.parent;
        int childCount = parent.childCount;
        int i = 0;

        foreach (var reward in rewards)
        {
            // For example, one existing child and three rewards: slot 0 is reused and two clones
            // are made, so i ends at 3 and the early return below skips the removal.
            Transform child = i < childCount ? parent.GetChild(i) : Instantiate(_unlockRewardRewardPrefab.gameObject, parent).transform;
            child.GetComponent<FinalWindowByQuestLineUnlockReward>().Initialize(reward.Icon, reward.ShowUnlockInStoreIcon);
            i++;
        }

        // Удаление лишних кнопок.
        if (i >= childCount)
            return;

        // For example, three children and two rewards: i is 2, so one pass destroys child 2.
        // Destroy is deferred to the end of the frame, so child indices stay valid during the
        // loop.
        for (int k = 0; k < childCount - rewards.Count(); k++)
        {
            Object.Destroy(parent.GetChild(i + k).gameObject);
        }
    }

    /// <summary>
    /// Закрыть окно.
    /// </summary>
    public override void Close()
    {
        // The window stays while its close animation plays; a second click must not grant the reward again.
        _buttonClose.onClick.RemoveListener(Close);
        _animator.SetTrigger(CLOSE_ANIMATION_NAME);
        base.Close();

        // Undoes the HidePlayer(true) call from Initialize.
        SingletonMonoBehaviour<Player>.Instance.HidePlayer(false);

        ((IRewardGranter)this).GrantReward();
    }

    /// <summary>
    /// Collects the hidden quests of every location scene reached by a new-location task in the
    /// list. Other task types, and locations that are not LocationSceneSO, add nothing. A hidden
    /// quest reached through several such tasks is listed once, in the order first seen.
    /// </summary>
    private List<HiddenQuestPrototype> FindHiddenQuests(IEnumerable<TaskPrototype> taskPrototypes)
    {
        var hiddenQuests = new List<HiddenQuestPrototype>();

        foreach (var task in taskPrototypes)
        {
            if (task is TaskNewLocationPrototype newLocationTaskPrototype)
            {
                if (newLocationTaskPrototype.Location is LocationSceneSO locationSceneSO)
                {
                    if (locationSceneSO.ListOfHiddenQuestPrototypes.Count > 0)
                    {
                        hiddenQuests.AddRange(locationSceneSO.ListOfHiddenQuestPrototypes.Where(hq => hiddenQuests.Contains(hq) == false));
                    }
                }
            }
        }

        return hiddenQuests;
    }

    /// <summary>
    /// Получить награду.
    /// </summary>
    public IEnumerable<IReward> GetReward()
    {
        return _questLinePrototype?.GetReward() ?? Enumerable.Empty<IReward>();
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();

        // Each unset reference is filled from the hierarchy. The button, animator, template and
        // canvas group take the first matching component among the children, while the texts and
        // the icon are found by the child names above.
        if (_buttonClose.IsNullOrDefault())
            _buttonClose = GetComponentInChildren<Button>();

        if (_textOfSummaryCoins.IsNullOrDefault())
            _textOfSummaryCoins = transform.FindChildRecursive(TEXT_SUMMARYCOINS_OBJ).GetComponent<TextMeshProUGUI>();

        if (_textOfSummaryMagic.IsNullOrDefault())
            _textOfSummaryMagic = transform.FindChildRecursive(TEXT_SUMMARYMAGIC_OBJ).GetComponent<TextMeshProUGUI>();

        if (_progressText.IsNullOrDefault())
            _progressText = transform.FindChildRecursive(TEXT_PROGRESS_OBJ).GetComponent<TextMeshProUGUI>();

        if (_rewardImage.IsNullOrDefault())
            _rewardImage = transform.FindChildRecursive(REWARD_IMAGE_NAME).GetComponent<Image>();

        if (_animator.IsNullOrDefault())
            _animator = GetComponentInChildren<Animator>();

        if (_unlockRewardRewardPrefab.IsNullOrDefault())
            _unlockRewardRewardPrefab = GetComponentInChildren<FinalWindowByQuestLineUnlockReward>();

        if (_rewardCanvasGroup.IsNullOrDefault())
            _rewardCanvasGroup = GetComponentInChildren<CanvasGroup>();

    }


}
