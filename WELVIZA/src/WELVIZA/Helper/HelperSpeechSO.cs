/*
 * A serializable asset prototype that holds a helper's phrases, each with text, an audio clip and
 * a position, plus an ordering mode that is exposed read-only through PhraseOrder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Architecture;

namespace WELVIZA.Helper
{
    [Serializable]
    public class HelperSpeechSO : GameAssetPrototype
    {
        [Serializable]
        public enum Order
        {
            /// <summary>
            /// The explicit values keep saved assets mapped to the same mode if the members are
            /// reordered.
            /// </summary>
            Queue = 0,
            RandomPhrase = 1,
        }

        [Serializable]
        public class PhrasesStruct
        {
            public string text;
            public AudioClip clip;
            public HelperPosition position;
        }

        public Order PhraseOrder => order;

        [SerializeField]
        protected Order order;
        [SerializeField]
        protected internal List<PhrasesStruct> Phrases = new List<PhrasesStruct>();
    }
}
