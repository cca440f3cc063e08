/*
 * Scene asset with a sound source, a linked interface scene and two behaviour flags.
 */
using UnityEngine;
using WELVIZA.Sounds;

[CreateAssetMenu(fileName = "GameScene", menuName = "GameScene/GameScene")]
public class GameSceneSO : GameAssetPrototype
{
	public SoundSource soundSource;
	public GameSceneSO InterfaceScene;

	public bool NeedSaveLocation;
	public bool IsAddressableScene;
}
