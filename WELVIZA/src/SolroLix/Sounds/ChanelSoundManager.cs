/*
 * Groups the base manager's audio controllers into channels, each keyed by a config object and
 * addressed by the config's integer sound type. Playing on a channel takes a controller from the
 * base pool, routes it to that channel's mixer group, records its id in the channel's list and
 * subscribes to its end event. When the first sound joins an empty channel, the channel's start
 * action runs. When a controller ends, its id leaves every channel list holding it, idle ids are
 * pruned, and an emptied channel runs its end action.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Sounds;
using SolroLix.Extensions;

#endregion

namespace SolroLix.Sounds
{
    public class ChanelSoundManager<T1, T2> : SoundManager<T1>, ISoundChanelManager
        where T1 : AudioController
        where T2 : SoundChannelConfig
    {
        /// <summary>
        /// Channel config to ids of the controllers currently assigned to it; each list starts
        /// empty.
        /// </summary>
        protected readonly Dictionary<T2, List<int>> _channels = new Dictionary<T2, List<int>>();

        public ChanelSoundManager(IEnumerable<T2> channelConfigs, AudioListener audioListener, GameObject gameObject) :
            base(audioListener, gameObject)
        {
            // A repeated config throws on Add, since dictionary keys must be unique.
            foreach (var channelConfig in channelConfigs) _channels.Add(channelConfig, new List<int>());
        }

        /// <summary>
        /// Returns the controller id; throws if no config has this sound type.
        /// </summary>
        public int PlayOneShot(AudioClip audioClip, int channel)
        {
            var controller = SetSoundController(null, audioClip);
            SetUpController(controller, channel);
            return PlayOneShot(controller).Id;
        }

        public int PlayRepeat(AudioClip audioClip, int channel)
        {
            var controller = SetSoundController(null, audioClip);
            SetUpController(controller, channel);
            return PlayRepeat(controller).Id;
        }

        protected T1 SetUpController(T1 controller, int channel)
        {
            // If several configs share a sound type, only the first in dictionary order is ever
            // used.
            var channelConfig = _channels.Keys.FirstOrDefault(c => c.GetSoundType() == channel);
            if (channelConfig.IsNullOrDefault()) throw new NullReferenceException();
            controller.SetAudioMixerGroup(channelConfig.GetAudioMixer());
            // Checked before the Add, so the start action fires only when the channel goes from
            // zero sounds to one.
            if (_channels[channelConfig].Count == 0) channelConfig.GetStartGroupAction()?.Invoke();
            _channels[channelConfig].Add(controller.Id);
            // Each setup adds one subscription, which RemoveControllerFromChannel takes away again
            // when the sound ends.
            controller.onEnded += RemoveControllerFromChannel;
            return controller;
        }

        private void CheckEndedSoundInChannel(T2 channel, ICollection<int> controllers)
        {
            // ToList copies the idle ids first, so removing from the collection does not disturb
            // its own enumeration.
            foreach (var controllerId in controllers.Where(i => GetController(i).IsIdle).ToList())
                controllers.Remove(controllerId);
            // The end action fires once pruning leaves the channel empty.
            if (controllers.Count == 0) channel.GetEndGroupAction()?.Invoke();
        }

        public void PauseChannel(int channel, bool isPaused)
        {
            DoWithChannel(new[] {channel}, controller => { controller.Pause(isPaused); });
        }

        public void StopChannel(int channel)
        {
            // Stops a copy of the ids, so channel lists may change during the loop without
            // affecting it.
            GetControllersForChannels(new[] {channel}).ForAll(StopSound);
        }

        protected virtual void SetVolumeChannel(int channel, float value)
        {
            var channelConfig = _channels.Keys.FirstOrDefault(c => c.GetSoundType() == channel);
            if (channelConfig.IsNullOrDefault()) throw new NullReferenceException();
            channelConfig.SetVolume(value);
        }

        protected void RemoveControllerFromChannel(IAudioController audioController)
        {
            audioController.onEnded -= RemoveControllerFromChannel;
            foreach (var kv in _channels.Where(c => c.Value.Contains(audioController.Id)))
            {
                kv.Value.Remove(audioController.Id);
                CheckEndedSoundInChannel(kv.Key, kv.Value);
            }
        }

        protected void DoWithChannel(IEnumerable<int> channels, Action<T1> @delegate)
        {
            _channels
                .Where(pair => channels.Contains(pair.Key.GetSoundType()))
                .Select(pair => pair.Value)
                .ForAll(list => { list.ForEach(id => { GetController(id).DoWithSafe(c => { @delegate?.Invoke(c); }); }); });
        }

        /// <summary>
        /// Concatenates ids from all matching channels into a new list; an id held by two channels
        /// appears twice.
        /// </summary>
        protected IList<int> GetControllersForChannels(IEnumerable<int> channels)
        {
            var controllers = new List<int>();
            _channels
                .Where(pair => channels.Contains(pair.Key.GetSoundType()))
                .Select(pair => pair.Value)
                .ForAll(list => { controllers.AddRange(list); });
            return controllers;
        }
    }
}
