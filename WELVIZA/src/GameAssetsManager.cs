/*
 * A singleton that gives scene code access to the shared game settings, hobby prototypes, nickname
 * list and prefabs. Each property just forwards to the references asset assigned in the inspector,
 * so that asset must be set.
 */
using UnityEngine;
using SolroLix.Helpers;

public class GameAssetsManager : SingletonMonoBehaviour<GameAssetsManager>
{
	[SerializeField]
	private GameAssetsReferencesSO _references;

	public GlobalGameSettingsConfig GameSettingsConfig => _references.GameSettingsConfig;
	public HobbyPrototype[] HobbyPrototypes => _references.HobbyPrototypes;
	public NicknameListSO NicknameList => _references.NicknameList;
	public GameObject ChangeSkinParticle => _references.ChangeSkinParticle;
	public GameObject ExclamationMark => _references.ExclamationMark;
	//Модалки с подсказками в Классик МГ
	public GameObject DefaultMiniGameHelperDialog => _references.DefaultMiniGameHelperDialog;

	
}
