/*
 * Unity component that owns the sound manager and ties it to the object's lifecycle. Awake builds
 * the manager, whose constructor already applies saved volumes; Start applies them again, OnEnable
 * and OnDisable subscribe and unsubscribe it from game messages, and Update forwards each frame.
 * Unity runs Awake before OnEnable, so the manager exists by the time it subscribes.
 */
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using SolroLix.Sounds;
using WELVIZA.Preservation;

using SolroLix.Extensions;
using static SolroLix.Sounds.Animations.SoundVolumeAnimator;
using System;

namespace WELVIZA.Sounds
{
    /// <summary>
    /// The holder for the SoundManager.
    /// </summary>
    public class SoundManagerHolder : BaseMonoBehaviour
    {
        [SerializeField] private float _animationSoundDuration = 0.5f;

        [SerializeField] private CutsceneSoundLibrary _soundLibrary;

        [SerializeField] private SoundChannelConfig[] _soundChannelConfigs = null;

        private WELVIZASoundManager _soundManager;

        private void Awake()
        {
            _soundManager = new WELVIZASoundManager(this, _animationSoundDuration, _soundLibrary, _soundChannelConfigs);
        }

        private void Start()
        {
            _soundManager?.ApplySavedVolumes();
        }

        private void OnEnable()
        {
            _soundManager?.Subscribe();
        }

        private void OnDisable()
        {
            _soundManager?.Unsubscribe();
        }

        private void Update()
        {
            _soundManager?.Update();
        }
    }
}
