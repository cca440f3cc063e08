/*
 * Serializable pair of an integer index and a HelperSpeechSO asset.
 */
using UnityEngine;
using WELVIZA.Helper;

namespace WELVIZA.Minigames 
{
    [System.Serializable]
    public struct Speech
    {
	    public int index;
	    public HelperSpeechSO helperSpeech;
    }
}
