/*
 * Serialized holder for a pipes-minigame element: its type, UI, rotator, pipe and shape, of which
 * all but the rotator are exposed read-only.
 */
using UnityEngine;
using WELVIZA.Architecture;

namespace WELVIZA.PipesMiniGame
{
	public class Element : BaseMonoBehaviour
	{
		[SerializeField]
		private ElementType _type;
		[SerializeField]
		private ElementUI _elementUI;
		[SerializeField]
		private ElementRotator _rotator;
		[SerializeField]
		private Pipe _pipe;
		[SerializeField]
		private Shapes _shape;

		public ElementType ElementType => _type;

		public Pipe Pipe => _pipe;

		public Shapes Shape => _shape;

		public ElementUI ElementUI => _elementUI;
	}
}
