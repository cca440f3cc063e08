/*
 * Immutable message pairing a SoundType with a float volume, which the struct passes through
 * unchanged.
 */
using WELVIZA.Sounds;

namespace WELVIZA.Messages
{
	public readonly struct ChangeVolumeMessage : IMessage
	{
		public readonly SoundType SoundType;
		public readonly float Volume;
		
		public ChangeVolumeMessage(SoundType soundType, float volume)
		{
			this.SoundType = soundType;
			this.Volume = volume;
		}
	}
}
