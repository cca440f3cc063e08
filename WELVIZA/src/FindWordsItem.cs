using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Messages;

/// <summary>
/// One letter of the find-words grid. It reports pointer down, enter and up to the manager and
/// shows the selection light and the found cross.
/// </summary>
public class FindWordsItem : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler
{
	[SerializeField]
	private TMP_Text _text;

	[SerializeField]
	private GameObject _light;

	[SerializeField]
	private GameObject _cross;

	private char _symbol;

	public int IndexLines { get; private set; }
	public int IndexColumns { get; private set; }
	public char GetTextSymbol => _symbol;

	/// <summary>
	/// The manager names the item "{row}_{column}" before this call; the grid position is read
	/// back from that name.
	/// </summary>
	public void Initialize(char symbol)
	{
		_symbol = symbol;
		_text.text = symbol.ToString();
		var indices = gameObject.name.Split('_');
		IndexLines = int.Parse(indices[0]);
		IndexColumns = int.Parse(indices[1]);
		HideLight();
		_cross.SetActive(false);
	}

	public void ShowLight()
	{
		_light.SetActive(true);
	}

	public void HideLight()
	{
		_light.SetActive(false);
	}

	public void CrossSymbol()
	{
		_cross.SetActive(true);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		new FindWordsInteractObjectMessage(this, FindsWordInteract.Down).Publish();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		new FindWordsInteractObjectMessage(this, FindsWordInteract.Enter).Publish();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		new FindWordsInteractObjectMessage(this, FindsWordInteract.Up).Publish();
	}
}
