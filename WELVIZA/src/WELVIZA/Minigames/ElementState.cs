/*
 * Three element states: correct, wrong or disabled; CORRECT is zero.
 */
using UnityEngine;

namespace WELVIZA.Minigames
{
	public enum ElementState
	{
		CORRECT,
		WRONG,
		DISABLE
	}

}
