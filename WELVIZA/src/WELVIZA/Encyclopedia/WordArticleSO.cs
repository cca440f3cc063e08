/*
 * A concrete article asset type that adds nothing to EncyclopediaArticleSO.
 */
using UnityEngine;


namespace WELVIZA.Encyclopedia
{
    public class WordArticleSO : EncyclopediaArticleSO
    {

    }
}
