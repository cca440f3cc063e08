/*
 * One word in the list. It shows a sprite and the word, shows the text plate only when words are
 * shown, and keeps the check mark hidden until the word is found.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelItems : MonoBehaviour
{
	[SerializeField]
	GameObject _checkMark;
	
	[SerializeField]
	TMP_Text _text;
	
	[SerializeField]
	GameObject _plateText;

	[SerializeField]
	Image _image;
	
	private string _textWord;
	
	public void Init(Sprite sprite, string text, bool isShowWord)
	{
		_image.sprite = sprite;
		_text.text = text;
		_textWord = text;
		_plateText.SetActive(isShowWord);
		_checkMark.SetActive(false);
	}

	public void OnSelectWinWord()
	{
		_checkMark.SetActive(true);
	}

	public string GetTextWord => _textWord;
	
}
