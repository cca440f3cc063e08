/*
 * Loads the configured next scene through the SceneManager singleton when Space is pressed, then
 * destroys its own GameObject so the load is requested once.
 */
using UnityEngine;
using SolroLix.Helpers;

public class CutsceneSceneChanger : MonoBehaviour
{
    [SerializeField]
    private GameSceneSO _nextScene;

    public void GoToNextScene()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(_nextScene, null);
    }
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GoToNextScene();
            Destroy(gameObject);
        }
    }
}
