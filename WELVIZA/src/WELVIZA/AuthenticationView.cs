/*
 * Base class for the authentication screens. It wires the continue button to the subclass's
 * Continue, and on every frame lets Tab move focus through the form's input fields in order.
 * Subclasses supply Continue, ShowError and HideErrors. The field list is rebuilt from the child
 * input fields whenever the editor validates the object.
 */
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using SolroLix.Extensions;
using WELVIZA.Networking;

namespace WELVIZA
{
	public abstract class AuthenticationView : BaseMonoBehaviour
	{
		[SerializeField] protected Button _continueButton;
		[SerializeField] private List<TMP_InputField> _fields = new List<TMP_InputField>();
		/// <summary>
		/// Index of the next field that Tab will select. It only moves on Tab and is never synced
		/// with the field that actually has focus.
		/// </summary>
		private int _fieldIndexer = 0;

		protected abstract void Continue();
		public abstract void ShowError(AuthenticateError error);
		public abstract void HideErrors();

		protected virtual void Start()
		{
			_continueButton.AddOnButtonClickSafe(Continue);
		}

		private void Update()
		{
			SwitchTextFieldByTab();
		}

		/// <summary>
		/// With three fields, Tab presses select 0, 1 and 2. The index then reaches 3, is reset to
		/// 0, and field 0 is selected again. A field clicked with the mouse does not change which
		/// field Tab picks next.
		/// </summary>
		private void SwitchTextFieldByTab()
		{
			if (Input.GetKeyDown(KeyCode.Tab) && _fields.Count > 0)
			{
				if (_fields.Count <= _fieldIndexer)
				{
					_fieldIndexer = 0;
				}

				_fields[_fieldIndexer].Select();
				_fieldIndexer++;
			}
		}

		/// <summary>
		/// Replaces the serialized list with the child input fields in hierarchy order, so Tab
		/// order follows the child order.
		/// </summary>
		protected override void OnEditorValidate()
		{
			base.OnEditorValidate();
			_fields = GetComponentsInChildren<TMP_InputField>().ToList();
		}
	}
}
