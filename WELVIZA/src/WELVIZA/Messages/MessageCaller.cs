/*
 * Holds an inspector-assigned IMessage instance and hands it to its Publish call each time Call
 * runs.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace WELVIZA.Messages
{
	public class MessageCaller : MonoBehaviour
	{
		[SerializeReference]
		private IMessage _message;

		public void Call()
		{
			_message.Publish();
		}
	}
}
