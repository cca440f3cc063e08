/*
 * Subclasses the library's audio controller, passing id and AudioSource to it, and also implements
 * IAudioController.
 */
using UnityEngine;

using WELVIZA.Architecture;
namespace WELVIZA.Sounds
{
    using SolroLix.Sounds; 

    public class AudioController : SolroLix.Sounds.AudioController , IAudioController
    {
        public AudioController(int id, AudioSource audioSource) : base(id, audioSource) { }
    }
}
