/*
 * Serializable record holding the saved access token. Its storage id is a Unity string hash of a
 * fixed name, so every instance gets the same id.
 */
using System;
using UnityEngine;
using SolroLix.Preservation;

namespace WELVIZA.Networking
{
	[Serializable]
	public class SavedAuthenticationData : IUniqueUnit
	{
		public string AccessToken;
		public int Id => UniqId;

		public static int UniqId => Animator.StringToHash("SavedAuthenticationData");
	}
}
