/*
 * PuzzleItem with a public layout group and text component added; it adds no behaviour.
 */
using  UnityEngine;
using  UnityEngine.UI;

public class PuzzleItemWithText : PuzzleItem
{
    public LayoutGroup layoutGroup;
    public TMPro.TMP_Text textItem;

}
