using UnityEngine;

/// <summary>
/// A MonoBehaviour component, not a ScriptableObject asset.
/// </summary>
public class PuzzleSceneSO : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
