/*
 * Three difficulty levels with explicit values 0 to 2, Easy lowest.
 */
using UnityEngine;

namespace WELVIZA.Minigames.Basketball
{
	public enum Difficulty
	{
		Easy = 0,
		Medium = 1,
		Hard = 2,
	}
}
