/*
 * Serializable structs: a pair of room name strings, and a GameObject paired with a
 * StoryCompanyState.
 */
using System;
using UnityEngine;

namespace WELVIZA.MasterGame
{
	[Serializable]
    public struct SchoolRoomData
    {
	    public string RoomName;
	    public string EnemyName;
    }
    
    [Serializable]
    public struct StateView
    {
	    public GameObject GameObject;
	    public StoryCompanyState State;
    }
}
