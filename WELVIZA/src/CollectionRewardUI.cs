/*
 * Shows and grants the reward for a whole collection. Initialize stores the prototype, refreshes
 * availability, hooks up the claim button and fills in the reward title and sprite. A claim calls
 * SubtractCollectableItem for every collection item, refreshes the owning panel's counts, grants
 * the reward through IRewardGranter, and then recomputes availability. The counter shows the
 * smallest quantity held among the collection's items.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.QuestSystem;

public class CollectionRewardUI : MonoBehaviour, IRewardGranter, IRewarder
{
    [SerializeField] private TextMeshProUGUI rewardTitle;
    [SerializeField] private TextMeshProUGUI collectCounter;
    [SerializeField] private Image rewardImage;
    [SerializeField] private Button getRewardButton;
    [SerializeField] private GameObject buttonCover;
    [SerializeField] private GameObject imageCover;
    [SerializeField] private GameObject notifierPlate;

    private CollectionPanelUI panel;

    private GameAssetPrototype rewardModel;
    private CollectionPrototype collectionPrototype;

    public void Initialize(CollectionPanelUI panelUI, CollectionPrototype collectionPrototype)
    {
        this.collectionPrototype = collectionPrototype;
        // this.collectionPrototype is assigned on the line above, so the guard inside the check
        // passes.
        CheckIfHasEnoughCollectionItemsForReward(collectionPrototype);
        getRewardButton.onClick.AddListener(ClaimReward);
        SetCollectionRewardModel(collectionPrototype.Reward); // collection prototype with defined data
        // panel is set last; ClaimReward needs it, but that only runs on a click after Initialize
        // has returned.
        SetPanel(panelUI); // panel to be updated
    }

    private void SetCollectionRewardModel(GameAssetPrototype model)
    {
        rewardModel = model;
        UpdateGameObjectByModel();
    }

    private void SetPanel(CollectionPanelUI panelUI)
    {
        panel = panelUI;
    }

    private void ClaimReward()
    {
        ClaimCollectionReward(collectionPrototype, panel);
        // Checks again after the subtraction so the counter, covers and button show the reduced
        // quantities.
        CheckIfHasEnoughCollectionItemsForReward(collectionPrototype);
    }

    private void ClaimCollectionReward(CollectionPrototype collectionPrototype, CollectionPanelUI panel)
    {
        foreach (var item in collectionPrototype.Items)
        {
            DataProvider.Instance.SubtractCollectableItem(item);
            panel.UpdateCount(item);
        }

        ((IRewardGranter)this).GrantReward();
    }

    private void UpdateGameObjectByModel()
    {
        if (rewardModel != null)
        {
            rewardImage.sprite = rewardModel.Sprite;
            rewardTitle.text = rewardModel.Title;
        }
    }

    private void CheckIfHasEnoughCollectionItemsForReward(CollectionPrototype collectionPrototype)
    {
        // Ignores any prototype other than the one this UI was initialized with.
        if (collectionPrototype != this.collectionPrototype) return;
            
        // Example: quantities 3, 1 and 2 give min 1, so the counter reads "1" and the claim button
        // is enabled. A quantity of 0 for any item gives min 0, which clears the counter, shows
        // both covers and disables the button.
        var min = collectionPrototype.Items.Min(i => DataProvider.Instance.ReturnQuantity(i.Id));
        bool isEnough = min > 0;
        
        collectCounter.text = isEnough ? min.ToString() : string.Empty;
        buttonCover.SetActive(!isEnough);
        imageCover.SetActive(!isEnough);
        notifierPlate.SetActive(isEnough);
        getRewardButton.interactable = isEnough;
    }

    public IEnumerable<IReward> GetReward()
    {
        // Returns an empty sequence when no prototype is set or when its GetReward yields null.
        return collectionPrototype?.GetReward() ?? Enumerable.Empty<IReward>();
    }
}
