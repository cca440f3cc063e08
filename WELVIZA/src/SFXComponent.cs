/*
 * Plays named sound effects by publishing a message when the object spawns, when it is clicked, or
 * both. The required 2D box collider is what lets OnMouseDown fire.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Messages;

[RequireComponent(typeof(BoxCollider2D))]
public class SFXComponent : MonoBehaviour
{
    [HideInInspector]
    public bool isSoundWhenPressed = false;
    [HideInInspector]
    public bool isSoundWhenSpawned = false;

    [HideInInspector]
    public string audioClipNameWhenPressed;
    [HideInInspector]
    public string audioClipNameWhenSpawned;

    void Start()
    {
        if (isSoundWhenSpawned)
        {
            new PlaySFXInLibraryMessage(audioClipNameWhenSpawned).Publish();

            // When only the spawn sound is wanted, the component removes itself right after
            // playing it.
            if (!isSoundWhenPressed)
                Destroy(this);
        }
    }

    void OnMouseDown()
    {
        // Clicks that land over a UI element are ignored, so a UI press doesn't also play this
        // sound.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        new PlaySFXInLibraryMessage(audioClipNameWhenPressed).Publish();
    }
}
