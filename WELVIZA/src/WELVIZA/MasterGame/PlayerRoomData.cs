/*
 * Serializable save records for furniture inventory counts and for the pieces placed in the player
 * room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolroLix.Preservation;

namespace WELVIZA.MasterGame
{
	[Serializable]
	public class FurnitureInventoryData
	{
		public int FurnitureId;
		public int Amount;
	}
	
	
	[Serializable]
	public class PlayerInventoryData : IUniqueUnit
	{
		public int Id => UniqId;

		/// <summary>
		/// Hashing a fixed string gives the same key on every run, and the instance Id returns it,
		/// so all instances share one save key.
		/// </summary>
		public static int UniqId => Animator.StringToHash("PlayerInventoryData");
		public List<FurnitureInventoryData> FurnitureInventory = new List<FurnitureInventoryData>();
	}

	
	[Serializable]
	public class PlayerRoomData : IUniqueUnit
	{
		public int PlayerId;
		public static int UniqId => Animator.StringToHash("PlayerRoomData");

		public int Id => UniqId;
		public List<FurnitureData> Furnitures = new List<FurnitureData>();
	}
}
