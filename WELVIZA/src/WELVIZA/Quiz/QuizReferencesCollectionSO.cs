/*
 * Holds the addressable references to the encyclopedia articles the quiz draws from; QuizManager
 * loads them on entering the game and releases them on leaving it.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using WELVIZA.Encyclopedia;

namespace WELVIZA.Quiz
{
    [CreateAssetMenu(fileName = "QuizReferencesCollectionSO", menuName = "ReferencesCollection/QuizReferencesCollectionSO")]
    public class QuizReferencesCollectionSO : ScriptableObject
    {
        private const int MAXCOUNT_SYMBOLS_ANSWER = 14;
        private const int MAXCOUNT_SYMBOLS_QUESTION = 150;

        [SerializeField] private AssetReferenceT<EncyclopediaArticleSO>[] _availableArticlesReferences;

        public AssetReferenceT<EncyclopediaArticleSO>[] AvailableArticlesReferences => _availableArticlesReferences;
    }
}
