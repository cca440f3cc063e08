/*
 * Lets any IArticleClient load or release encyclopedia articles through the EncyclopediaManager
 * singleton. The client passes itself, so the manager can tell its callers apart.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Encyclopedia.EncyclopediaCollection;
using SolroLix.Helpers;

namespace WELVIZA.Encyclopedia.ArticleClient
{
    public static class ArticleClientExtensions
    {
        public static UniTask<IEnumerable<EncyclopediaArticleSO>> LoadAllArticlesAsync(this IArticleClient self)
        {
            var encyclopediaManager = SingletonMonoBehaviour<EncyclopediaManager>.Instance;
            return encyclopediaManager.LoadAllArticlesAsync(self);
        }

        /// <summary>
        /// Pairs with LoadAllArticlesAsync. The manager gets the same client instance it loaded
        /// for.
        /// </summary>
        public static void ReleaseArticles(this IArticleClient self)
        {
            var encyclopediaManager = SingletonMonoBehaviour<EncyclopediaManager>.Instance;
            encyclopediaManager.ReleaseArticleClient(self);
        }
    }
}
