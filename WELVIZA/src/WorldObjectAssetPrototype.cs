/*
 * Asset for an object placed in the world, holding its position, location id and an interaction
 * sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class WorldObjectAssetPrototype : GameAssetPrototype
{
	[SerializeField]
	protected Vector3 position;
	[SerializeField]
	protected int locationID;
    [SerializeField]
    protected AudioClip interactSoundEffect;

    public AudioClip InteractSoundEffect { get => interactSoundEffect; }
    public Vector3 Position { get => position; }
	public int LocationID { get => locationID; }

    protected override void Reset()
    {
        base.Reset();

        // On Reset, the location defaults to the active scene's build index, which is -1 when that
        // scene isn't in the build settings.
        locationID = SceneManager.GetActiveScene().buildIndex;
    }
}
