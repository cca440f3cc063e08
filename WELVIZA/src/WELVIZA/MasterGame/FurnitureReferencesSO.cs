/*
 * Asset holding the list of furniture prototypes; FillReferences replaces the list with every
 * FurniturePrototype asset found in the project and then saves this asset.
 */
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.MasterGame
{
	[CreateAssetMenu(fileName = "FurnitureReferencesSO", menuName = "ReferencesCollection/FurnitureReferencesSO")]
	public class FurnitureReferencesSO : ScriptableObject
	{
		[SerializeField] private FurniturePrototype[] _prototypes;

		public FurniturePrototype[] Prototypes => _prototypes;

		public void FillReferences()
		{
			_prototypes = AssetsEditorUtility.FindAndLoadAssets<FurniturePrototype>().ToArray();
			AssetsEditorUtility.DirtyAndSave(this);
		}
	}
}
