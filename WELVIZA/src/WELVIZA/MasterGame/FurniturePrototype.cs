/*
 * Asset describing one furniture piece: its price and currency, sort priority, group and placement
 * type, plus an optional quest line that unlocks it.
 */
using System;
using UnityEngine;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Currencies;
using SolroLix.Extensions;

namespace WELVIZA.MasterGame
{
	[CreateAssetMenu(fileName = "New Furniture", menuName = "GameAssets/Furniture")]
	public class FurniturePrototype : GameAssetPrototype, IPriority, IGameAsset
	{
		[SerializeField] private string _unAvailableDescription;
		[SerializeField] private Currency _buyCurrency;
		[SerializeField] private int _price;
		[SerializeField] private int _priority;
		[SerializeField, Obsolete("_unlockExperienceValue is obsolete.")]
		private int _unlockExperienceValue;
		[SerializeField] private QuestLineAssetReference _unlockQuestLinePrototype;
		[SerializeField] private FurnitureGroup _furnitureGroup;
		[SerializeField] private FurniturePlaceType _placeType;

		public string UnAvailableDescription
		{
			get
			{
				// With no quest line set, only the plain text is returned; otherwise the quest
				// title is appended after a space, so "Unlock in" with title "Forest" gives
				// "Unlock in Forest".
				if (_unlockQuestLinePrototype.IsNullOrDefault())
				{
					return _unAvailableDescription;
				}

				return _unAvailableDescription + " " + _unlockQuestLinePrototype.Title;
			}
		}

		public int Price => _price;
		public int Priority => _priority;
		public int UnlockQuestLinePrototypeId => _unlockQuestLinePrototype.Id;
		public Currency Currency => _buyCurrency;

		public FurnitureGroup GetGroup()
		{
			return _furnitureGroup;
		}

		/// <summary>
		/// Selects which limit collider FurnitureManager uses when placing this piece.
		/// </summary>
		public FurniturePlaceType GetPlaceType()
		{
			return _placeType;
		}
	}
}
