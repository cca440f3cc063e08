/*
 * Message carrying an AudioClip; unlike its siblings, it is a mutable struct.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
	public struct ClickUIMessage : IMessage
	{
		public AudioClip Clip;

		public ClickUIMessage(AudioClip clip)
		{
			Clip = clip;
		}
	}
}
