/*
 * Serializable record of a placed piece: two ids and a position.
 */
using UnityEngine;

namespace WELVIZA.MasterGame
{
	[System.Serializable]
    public struct FurnitureData
    {
	    public int Id;
	    public int FurnitureId;
	    public Vector3 Position;
    }
}
