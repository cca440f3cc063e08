/*
 * Serializable save record for the encyclopedia: which articles are unlocked, each keyed by asset
 * GUID with a read flag, stored under a hashed identifier.
 */
using System;
using System.Collections.Generic;
using SolroLix.Preservation;

namespace WELVIZA.Encyclopedia
{
    [Serializable]
    public class EncyclopediaArticlesData : IUniqueUnit
    {
        public static int UniqId => UnityEngine.Animator.StringToHash("EncyclopediaArticlesDataV2");
        public int Id => UniqId;

        public List<EncyclopediaArticleData> Dates = new();
    }
    
    [Serializable]
    public class EncyclopediaArticleData 
    {
        public string Guid;
        public bool IsRead;
    }
}
