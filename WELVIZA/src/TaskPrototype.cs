/*
 * Serialized settings for one quest task: required amount, tutorial arrow and speech, notifier
 * flag, reward, and encyclopedia articles to unlock. GetReward joins the reward prototype's
 * rewards with those of the directly listed articles. Editor validation turns directly listed
 * articles into addressable references by GUID, empties the direct list and saves the asset only
 * when a reference was added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using WELVIZA.Architecture;
using WELVIZA.Encyclopedia;
using WELVIZA.Helper;
using SolroLix.Extensions;

public class TaskPrototype : GameAssetPrototype, IRewarder
{
    [SerializeField] protected bool showNotifier;

    public virtual bool ShowNotifier => this.showNotifier;

    [SerializeField]
    private int needAmount;
    public int NeedAmount => this.needAmount;

    [SerializeField]
    private bool tutorial;

    public bool Tutorial => this.tutorial;

    [SerializeField]
    private GameObject tutorialArrow;

    public GameObject TutorialArrow => this.tutorialArrow;

    [SerializeField]
    private HelperSpeechSO helperSpeechAsset;

    public HelperSpeechSO HelperSpeechAsset => this.helperSpeechAsset;

    [SerializeField]
    private RewardPrototype _rewardPrototype;

    /// <summary>
    /// Hidden direct list; CheckNewArticles moves its entries into _articlesToUnlockReferences and
    /// then clears it.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private List<WordArticleSO> articlesToUnlock;

    [SerializeField]
    private List<AssetReferenceT<WordArticleSO>> _articlesToUnlockReferences;

    public List<AssetReferenceT<WordArticleSO>> ArticlesToUnlock => _articlesToUnlockReferences;

    public IEnumerable<IReward> GetReward()
    {
        // A missing reward prototype, or a null result from it, starts the chain from an empty
        // sequence.
        IEnumerable<IReward> rewards = _rewardPrototype?.GetReward() ?? Enumerable.Empty<IReward>();
        // Only the direct list adds article rewards, not the addressable references. Once
        // validation has cleared it, e.g. after articles A and B were moved, only the reward
        // prototype's rewards remain.
        return articlesToUnlock.Aggregate(rewards, (current, articleSo) => current.Concat(articleSo.GetReward()));
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        
        CheckNewArticles();
    }

    private void CheckNewArticles()
    {
        if (articlesToUnlock.Count <= 0)
        {
            return;
        }
        
        bool isDirty = false;
        foreach (WordArticleSO wordArticle in articlesToUnlock)
        {
            if (wordArticle.IsNullOrDefault())
            {
                continue;
            }

            // An article whose Guid is already some reference's AssetGUID is skipped, so running
            // validation again adds no duplicates.
            if (_articlesToUnlockReferences.Any(reference => reference.AssetGUID == wordArticle.Guid) == false)
            {
                isDirty = true;
                _articlesToUnlockReferences.Add(new AssetReferenceT<WordArticleSO>(wordArticle.Guid));   
            }
        }
        
        // Cleared even when nothing was added, because every non-null entry is already covered by
        // a reference.
        articlesToUnlock.Clear();

        if (isDirty == false)
        {
            return;
        }
        
        AssetsEditorUtility.DirtyAndSave(this);
    }
}
