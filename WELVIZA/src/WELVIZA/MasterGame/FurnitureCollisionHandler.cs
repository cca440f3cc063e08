/*
 * Serializable furniture enums, plus a struct that pairs a placement kind with a 2D collider.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace WELVIZA.MasterGame
{
    [Serializable]
    public enum FurnitureGroup
    {
        NONE, Group_1, Group_2, Group_3
    }
    
    [Serializable]
    public enum FurniturePlaceType
    {
        /// <summary>
        /// Values start at 1, so a default of 0 names no kind.
        /// </summary>
        Floor = 1, Horizon = 2, Wall = 3, Roof = 4
    }

    [Serializable]
    public struct PlaceTypeData
    {
        public FurniturePlaceType PlaceType;
        public Collider2D Collider;
    }
}
