/*
 * Shows left and right arrows for registered renderers that are outside the camera view. An
 * OffScreenObjectsMessage with Value true adds a renderer and starts a per-frame coroutine if none
 * is running; one with false removes it. Removing the last renderer stops the coroutine and hides
 * both arrows. Each frame the coroutine counts the renderers outside the frustum on each side of
 * the camera's x position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Camera;
using WELVIZA.Messages;
using SolroLix.Helpers;

public class OffScreenObjectsTracker : SingletonMonoBehaviour<OffScreenObjectsTracker>
{
    private CameraController _cameraController => CameraController.Ref;
    [SerializeField]
    private OffScreenArrowsUIController _offScreenArrowsUIController;
    private List<Renderer> _offScreenObjects = new List<Renderer>();
    private WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();

    private System.IDisposable _disposable;
    private Coroutine _trackCor;

    private void OnEnable()
    {
        _disposable = MessageUtility.Subscribe<OffScreenObjectsMessage>(OnMessage);
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
        // Disabling stops the coroutine, so the next registration starts tracking again.
        _trackCor = null;
    }

    private void OnMessage(OffScreenObjectsMessage message)
    {
        if (message.Value)
        {
            // Duplicates are kept, so a renderer added twice needs two removals before it stops
            // being tracked.
            _offScreenObjects.Add(message.Renderer);

            if (_trackCor == null)
                StartTracking();
        }
        else
        {
            // List.Remove drops only the first matching entry.
            _offScreenObjects.Remove(message.Renderer);

            if (_offScreenObjects.Count == 0)
                StopTracking();
        }
    }

    private void StartTracking()
    {
        _trackCor = StartCoroutine(TrackOffScreenObjects());
    }

    private void StopTracking()
    {
        StopCoroutine(_trackCor);
        _trackCor = null;

        _offScreenArrowsUIController.HideArrows();
    }

    private IEnumerator TrackOffScreenObjects()
    {
        while (true)
        {
            int left = 0, right = 0;

            foreach (Renderer renderer in _offScreenObjects)
            {
                if (!IsInViewport(renderer.bounds))
                {
                    // An object whose centre x equals the camera's x counts toward neither arrow.
                    if (renderer.bounds.center.x < _cameraController.transform.position.x)
                        left++;
                    else if (renderer.bounds.center.x > _cameraController.transform.position.x)
                        right++;
                }
            }

            _offScreenArrowsUIController?.SetActiveLeftArrow(left > 0);
            _offScreenArrowsUIController?.SetActiveRightArrow(right > 0);

            // This waits for the end of the frame, so visibility is checked once per rendered
            // frame.
            yield return _endOfFrame;
        }
    }

    private bool IsInViewport(Bounds bounds)
    {
        // Without a camera controller every object counts as visible, so both arrows turn off.
        if (_cameraController == null)
            return true;
        return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(_cameraController.mainCamera), bounds);
    }
}
