using UnityEngine;

/// <summary>
/// Destroys its own GameObject once the AudioSource stops playing, e.g. after a non-looping clip
/// ends.
/// </summary>
public class MusicPrefabDeleter : MonoBehaviour
{
    private AudioSource _audioSource;

    // Start is called before the first frame update
    void Start()
    {
        if (gameObject.GetComponent<AudioSource>() == null)
        {
            Debug.LogError("This object is not music prefab (it does not have a AudioSource). Check it out");
            return;
        }
        else
        {
            _audioSource = gameObject.GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // isPlaying is also false while paused, so pausing destroys the object too.
        if (!_audioSource.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
