using UnityEngine.AddressableAssets;

namespace WELVIZA.Encyclopedia.EncyclopediaCollection
{
    /// <summary>
    /// Unlocks an article by its asset reference.
    /// </summary>
    public interface IArticleUnlockController
    {
        void UnlockElement<T>(AssetReferenceT<T> reference) where T : EncyclopediaArticleSO;
    }
}
