/*
 * A window that lists collection panels and filters them by epoch. Initialize reads the epochs
 * sorted by Priority, wires toggle 0 to Age.Master and each later toggle i to epoch i-1, and makes
 * toggles for disabled epochs non-interactable. It then builds a panel for every associated
 * collection once, and turns on the toggle for the current epoch, taken from the last quest line,
 * or for the hobby collections ID as a fallback. Turning a toggle on hides every panel whose
 * collection is not returned for that toggle's Age.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Epochs;
using WELVIZA.Encyclopedia;
using WELVIZA.QuestSystem;
using WELVIZA.Windows;

using SolroLix.Extensions;
using SolroLix.Helpers;


public class CollectionWindow : BaseWindow
{
    [SerializeField] private GameObject collectionPanelPrefab;
    [SerializeField] private RectTransform container;

    /// <summary>
    /// Index 0 is the Master toggle, and each index i above 0 maps to _epochs[i-1], so at least
    /// Count-1 epochs must exist.
    /// </summary>
    [SerializeField] private List<Toggle> _toggles = new();
    
    /// <summary>
    /// Name of the child object that is shown or hidden along with a toggle's interactable state.
    /// </summary>
    private const string INTERACTABLE_OBJ_NAME = "Background";

    private List<EpochPrototype> _epochs = new();
    private List<CollectionPanelUI> _collectionPanels = new List<CollectionPanelUI>();
    
    public override void Initialize()
    {
        base.Initialize();

        _epochs = SingletonMonoBehaviour<EpochManager>.Instance.GetAllControllers().Select(c => c.GetPrototype()).OrderBy(e => e.Priority).ToList();

        _toggles[0].onValueChanged.AddListener((isActive) => OnValueChanged(isActive,Age.Master));
        
        for (int i = 1; i < _toggles.Count; i++)
        {
            // Declared inside the loop, so each listener captures its own epoch; capturing the
            // shared loop variable i instead would give every listener the final value.
            EpochPrototype epoch = _epochs[i-1];
            _toggles[i].onValueChanged.AddListener((isActive) => OnValueChanged(isActive, epoch.Age));

            SetToggleInteractableByEpochStatus(_toggles[i], epoch.GetMinStatus());
        }

        CreateCollections();
        EpochPrototype currentEpoch = SingletonMonoBehaviour<EpochManager>.Instance.GetPrototypeByQuestLineId(SingletonMonoBehaviour<LastQuestLineObserver>.Instance.GetLastQuestLine());
        // This must run after CreateCollections, because setting isOn fires OnValueChanged, which
        // filters _collectionPanels.
        SetToggleByCurrentEpoch(currentEpoch);
    }

    private void OnValueChanged(bool isActive, Age age)
    {
        if (!isActive) return;
        UpdateCollections(age);
    }

    private void SetToggleByCurrentEpoch(EpochPrototype epochPrototype)
    {
        // Example: if the id is found at index 2 of _epochs, _toggles[3] is turned on; an id that
        // is not found gives index -1, which turns on toggle 0, Master.
        int id = epochPrototype != null ? epochPrototype.Id : SingletonMonoBehaviour<CollectionManager>.Instance.GetHobbyCollectionsID();
        int index = _epochs.FindIndex(e => e.Id == id);
        _toggles[index + 1].isOn = true;
    }

    private void SetToggleInteractableByEpochStatus(Toggle toggle, Status status)
    {
        bool isEnabled = status != Status.Disable;
        toggle.interactable = isEnabled;

        GameObject child = toggle.transform.FindChildRecursive(INTERACTABLE_OBJ_NAME)?.gameObject;
        
        // A toggle without that child only has its interactable state changed.
        if (child == null) return;

        child.SetActive(isEnabled);
    }

    private CollectionPanelUI CreateCollectionPanelFromModel(CollectionPrototype collectionPrototype)
    {
        // A null prototype yields null, and no panel is instantiated.
        if (collectionPrototype == null) return null;

        GameObject itemInstance = Instantiate(collectionPanelPrefab, container);
        CollectionPanelUI panel = itemInstance.GetComponent<CollectionPanelUI>();
        panel.SetAssetModel(collectionPrototype);
        return panel;
    }

    private void CreateCollections()
    {
        // OfType runs after SortByPriority, so the priority order is kept, while nulls and
        // non-CollectionPrototype entries are dropped.
        var collections = SingletonMonoBehaviour<CollectionManager>.Instance
            .GetAllAssociatedCollections()
            .SortByPriority()
            .OfType<CollectionPrototype>().ToList();

        foreach (var prototype in collections)
        {
            _collectionPanels.Add(CreateCollectionPanelFromModel(prototype));
        }
    }

    private void UpdateCollections(Age age)
    {
        IEnumerable<CollectionPrototype> activeCollections = SingletonMonoBehaviour<CollectionManager>.Instance.GetCollectionsByAge(age);
        ShowCollections(activeCollections);
    }

    private void ShowCollections(IEnumerable<CollectionPrototype> activeCollections)
    {
        foreach (var panel in _collectionPanels)
        {
            // A panel is shown only if its AssetModel is among the age's collections, compared by
            // Equals; Contains enumerates activeCollections again for each panel.
            panel.gameObject.SetActive(activeCollections.Contains(panel.AssetModel));
        }
    }
}
