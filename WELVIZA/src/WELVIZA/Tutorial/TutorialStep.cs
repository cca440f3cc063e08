/*
 * One tutorial step: an optional dialog prefab and the names of scene objects to highlight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Tutorial
{
	[Serializable]
	public class TutorialStep
	{
		public GameObject DialogPrefab;
		public List<string> TutorialObjectNames = new List<string>();
	}
}
