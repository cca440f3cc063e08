/*
 * Serializable save record keyed by UniqId, which is exposed as Id, holding progress entries per
 * tutorial id.
 */
using System.Collections.Generic;
using System;
using SolroLix.Preservation;

namespace WELVIZA.Tutorial
{
	[Serializable]
	public class TutorialSaveData : IUniqueUnit
	{
		public int UniqId;	
		public int Id => UniqId;

		public List<TutorialData> TutorialDatas = new List<TutorialData>();
	}
}
