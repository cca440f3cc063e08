/*
 * Error panel. SetErrorText writes a message into its text label, and its continue button invokes
 * the Continue delegate that an owner assigns.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA
{
	public class ErrorView : BaseMonoBehaviour
	{
		[SerializeField] private TMP_Text _text;
		[SerializeField] private Button _continueButton;

		public Action Continue;
		
		private void Start()
		{
			_continueButton.AddOnButtonClickSafe(OnContinueClick);
		}

		public void SetErrorText(string message)
		{
			_text.text = message;
		}

		private void OnContinueClick()
		{
			Continue?.Invoke();
		}

		/// <summary>
		/// In the editor, takes the first TMP_Text found among the children, but only when no label
		/// is assigned, so a reference set by hand is kept.
		/// </summary>
		protected override void OnEditorValidate()
		{
			base.OnEditorValidate();
			if (_text.IsNullOrDefault())
			{
				_text = GetComponentInChildren<TMP_Text>();
			}
		}
	}
}
