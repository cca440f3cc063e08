/*
 * An audio component exposes one parameterless action, Do.
 */
using UnityEngine;

namespace WELVIZA.Sounds {
    public interface IAudioComponent {
        void Do();
    }
}
