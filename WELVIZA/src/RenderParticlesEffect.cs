/*
 * Draws puzzle particle effects into UI. On each SpawnPuzzleVfxMessage it creates a raw image from
 * a prefab at the given position under the given parent. It points the particle camera and that
 * image at one shared render texture and plays the correct or wrong particle system. The image is
 * destroyed once that system's duration has passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using SolroLix.Extensions;

[RequireComponent(typeof(Camera))]
public class RenderParticlesEffect : BaseMonoBehaviour
{
    [SerializeField] private Camera particlesCamera;

    [SerializeField] private ParticleSystem _correctParticles;
    [SerializeField] private ParticleSystem _wrongParticles;
    
    [SerializeField] private GameObject _rawImage;

    /// <summary>
    /// This is read only when the shared texture is first created, so later changes do not resize
    /// it.
    /// </summary>
    [SerializeField] private Vector2Int imageResolution = new Vector2Int(512, 512);

    private IDisposable _disposable;
    RenderTexture renderTexture;

    protected PuzzlePrototype _puzzlePrototype;

    private void OnEnable()
    {
        _disposable = MessageUtility.Subscribe<SpawnPuzzleVfxMessage>(OnMessage);
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
    }

    private void OnDestroy()
    {
        Destroy(renderTexture);
    }
    
    private void OnMessage(SpawnPuzzleVfxMessage message)
    {
        SpawnTexture(message.Position, message.IsCorrect, message.Parent);
    }

    private void SpawnTexture(Vector3 pos, bool isCorrectItem, Transform parent)
    {
        // The prefab's root must carry a RawImage, or the next lines have no component to use.
        var rawImage = Instantiate(_rawImage, pos, Quaternion.identity, parent).GetComponent<RawImage>();
        // One 32-bit-depth texture, made for the first effect, takes the camera's render for every
        // effect; it is destroyed with this component.
        if (renderTexture == null) renderTexture = new RenderTexture(imageResolution.x, imageResolution.y, 32);
        
        particlesCamera.targetTexture = renderTexture;
        rawImage.texture = renderTexture;

        if (isCorrectItem)
        {
            _correctParticles.Play();
            // The image lasts for the system's main duration, so particles still alive after that
            // are no longer shown.
            Destroy(rawImage.gameObject, _correctParticles.main.duration);
        }
        else
        {
            _wrongParticles.Play();
            Destroy(rawImage.gameObject, _wrongParticles.main.duration);
        }
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();

        // When no camera is assigned, the Camera required on this object is used.
        if (particlesCamera.IsNullOrDefault())
        {
            particlesCamera = GetComponent<Camera>();
        }
    }
}
