/*
 * Serializable story entry: id, scene to load, and state.
 */
using System;

namespace WELVIZA.MasterGame
{
	[Serializable]
	public class StoryCompanyData
	{
		public int Id;
		public int SceneId;
		public StoryCompanyState State;
	}
}
