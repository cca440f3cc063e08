/*
 * Immutable message holding an Addressables AssetReferenceT to a WordArticleSO rather than a
 * loaded asset, so receivers load the article themselves.
 */
using UnityEngine.AddressableAssets;
using WELVIZA.Encyclopedia;

namespace WELVIZA.Messages
{
    public readonly struct NewWordMessage : IMessage
    {
        public readonly AssetReferenceT<WordArticleSO> WordArticleReference;

        public NewWordMessage(AssetReferenceT<WordArticleSO> wordArticleReference)
        {
            WordArticleReference = wordArticleReference;
        }
    }
}
