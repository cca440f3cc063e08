/*
 * Scriptable object exposing a hidden serialized GUID string as read-only.
 */
using System;
using UnityEngine;

public class SerializableScriptableObject : ScriptableObject
{
	[SerializeField]
	[HideInInspector]
	private string _guid;

	public string Guid { get => _guid; }
}
