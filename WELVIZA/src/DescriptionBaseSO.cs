/*
 * Scriptable object base carrying a multi-line description edited in the inspector.
 */
using UnityEngine;

using WELVIZA.Helper;

public class DescriptionBaseSO : SerializableScriptableObject
{
	[TextArea]
	public string description;
}
