/*
 * A ScriptableObject that holds the shared game settings, hobby prototypes, nickname list and
 * several prefabs, which GameAssetsManager reads. FillReferences finds and loads the settings
 * config, every hobby prototype and the nickname list through the editor utility, then marks this
 * asset dirty and saves it. It does not touch the three prefab fields, which stay as set in the
 * inspector.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;

[CreateAssetMenu(fileName = "GameAssetsReferencesSO", menuName = "ReferencesCollection/GameAssetsReferencesSO")]
public class GameAssetsReferencesSO : ScriptableObject
{
    [SerializeField]
	private GlobalGameSettingsConfig _gameSettingsConfig;

	[SerializeField]
	private HobbyPrototype[] _hobbyPrototypes;

	[SerializeField]
	private NicknameListSO _nicknameList;

	[SerializeField]
	private GameObject _changeSkinParticle;

	[SerializeField]
	private GameObject _exclamationMark;
	
	//Префаб модалки с подсказками в Классик МГ
	[SerializeField]
	private GameObject _defaultMiniGameHelperDialog;

	
	public GlobalGameSettingsConfig GameSettingsConfig => _gameSettingsConfig;
	public HobbyPrototype[] HobbyPrototypes => _hobbyPrototypes;
	public NicknameListSO NicknameList => _nicknameList;
	public GameObject ChangeSkinParticle => _changeSkinParticle;
	public GameObject ExclamationMark => _exclamationMark;
	//Модалки с подсказками в Классик МГ
	public GameObject DefaultMiniGameHelperDialog => _defaultMiniGameHelperDialog;


	public void FillReferences()
	{
		_gameSettingsConfig = AssetsEditorUtility.FindAndLoadAsset<GlobalGameSettingsConfig>();
		_hobbyPrototypes = AssetsEditorUtility.FindAndLoadAssets<HobbyPrototype>().ToArray();
		_nicknameList = AssetsEditorUtility.FindAndLoadAsset<NicknameListSO>();

		AssetsEditorUtility.DirtyAndSave(this);
	}
	public void AddHobby(HobbyPrototype prototype)
	{
		// An array cannot grow, so the entries are copied into a list, the prototype is appended
		// and a new array replaces the old one. Duplicates are not checked, and unlike
		// FillReferences nothing is saved here.
		List<HobbyPrototype> listFromArray = _hobbyPrototypes.ToList();
		listFromArray.Add(prototype);
		_hobbyPrototypes = listFromArray.ToArray();
	}
}
