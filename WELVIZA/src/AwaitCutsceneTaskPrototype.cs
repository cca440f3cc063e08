using UnityEngine;

/// <summary>
/// Shows a cutscene prefab and completes once the cutscene has destroyed itself.
/// </summary>
public class AwaitCutsceneTaskPrototype : AwaitActionTaskPrototype
{
    [SerializeField] private GameObject _cutscenePrefab;

    private GameObject _cutscene;

    public override void Subscribe()
    {
        _cutscene = Instantiate(_cutscenePrefab);
    }

    public override void Update()
    {
        if (_cutscene == null)
        {
            MarkComplete();
        }
    }

    public override void UnSubscribe()
    {
        if (_cutscene != null)
        {
            Destroy(_cutscene);
        }
    }
}
