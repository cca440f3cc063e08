/*
 * Handles a puzzle variant where each fragment carries a text and belongs with the pivot that
 * shows the same text. SpawnFragment wraps each fragment in a holder and, by index, gives it that
 * pivot's layout group and text. FinishDragnDrop tests a drop against the position of that layout
 * group. StayFragment then matches the fragment to a pivot by text rather than by index. The hint
 * override points from the first active fragment to the pivot with the same text.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using WELVIZA.Extensions;
using WELVIZA.Helper;
using WELVIZA.Messages;
using WELVIZA.Minigames;

namespace WELVIZA.Minigames.Puzzle
{
    public class ColumnPuzzleManager : PuzzleManager
    {
        [SerializeField] private GameObject _holder;

        protected override void FinishDragnDrop(GameObject fragment)
        {
            // Every drop publishes the prototype, closes any hint and restarts the idle countdown.
            new MiniGamePrototypeMessage(_puzzlePrototype).Publish();
            CloseHint();
            _checker = _puzzlePrototype.hintTimer;
            _isDragnDropActive = false;
            var puzzleItemOfFragment = fragment.GetComponent<PuzzleItemWithText>();
            // Only the first pivot that shares the fragment's layout group is tested, because the
            // return ends the loop after it.
            foreach (var pivot in _pivots.Where(pivot => pivot.GetLayoutGroup() == puzzleItemOfFragment.layoutGroup))
            {
                if (CheckForHit((Vector2) pivot.GetLayoutGroup().transform.position, fragment.GetComponent<RectTransform>()))
                {
                    StayFragment(fragment, pivot.GetGameObject());
                }
                else
                {
                    RevertFragment(fragment);
                }
            
                return;
            }
        }

        protected override void SpawnFragment(Sprite sprite, int index)
        {
            Transform holder = Instantiate(_holder, _panelForFragments.transform).transform;
            PuzzleItemWithText fragment = Instantiate(_puzzleItemPrefab.gameObject, holder)
                .GetComponent<PuzzleItemWithText>();
            RectTransform fragmentRect = fragment.GetComponent<RectTransform>();
        
            // The holder takes the fragment's width, so the fragment panel lays out its holders at
            // fragment size.
            holder.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fragmentRect.rect.width);
            // Wrong fragments (index past the pivots) get no layout group and no text.
            fragment.layoutGroup = _pivots.ElementAtOrDefault(index)?.GetLayoutGroup();
            fragment.gameObject.GetComponentInChildren<PuzzleDragDrop>().SetCanvas(GetComponent<Canvas>());
            fragment.gameObject.transform.localScale = Vector3.one * _itemScale;
            // The fragment is named after its spawn index; for example, the fragment at index 3 is
            // named "3".
            fragment.name = index.ToString();
        
            if (_pivots.ElementAtOrDefault(index) is DynamicPivotForImageWTextBlock pivot)
            {
                fragment.textItem.text = pivot.RightText();
            }
            _fragments.Add(fragment);
        }

        protected override void StayFragment(GameObject fragment, GameObject finishParent)
        {
            var puzzleItemText = fragment.GetComponent<PuzzleItemWithText>();
            // Matching is by text, so if two pivots show the same text, the first one in _pivots
            // wins.
            var pivot = FindSameTextPivot(puzzleItemText);
            if (FindSameTextPivot(puzzleItemText)== null)
            {
                RevertFragment(fragment);
                return;
            }
            new PuzzleItemDeliveredMessage(fragment).Publish();
                
            // The pivot is activated, and the fragment is removed from the list before its drag
            // component is told to destroy it, so later hints no longer pick it.
            RemoveFragment(pivot);
            pivot.Activate();
                
            _fragments.Remove(puzzleItemText);
            fragment.GetComponent<PuzzleDragDrop>().Destroying();
        }
        private IPivot FindSameTextPivot(PuzzleItemWithText fragment)
        {
            foreach (var pivot in _pivots)
            {
                if (pivot is DynamicPivotForImageWTextBlock textPivot && textPivot.RightText() == fragment.textItem.text)
                {
                    return textPivot;
                }
            }
            return null;
        }
        
        protected override IEnumerator StartHint()
        {
            // The shared hint start: the hint speech, ActivateHintMessage and the countdown reload.
            yield return base.StartHint();
            int childIndex = 0;
            // Finds the first active fragment; if all are inactive there is nothing to hint.
            for (; childIndex < _fragments.Count; childIndex++)
            {
                if (_fragments[childIndex].gameObject.activeSelf)
                {
                    break;
                }
            }
            if (childIndex == _fragments.Count)
            {
                yield break;
            }
            // The target pivot is found by text, the same way StayFragment matches, so the hint
            // points to where this fragment will be accepted.
            var puzzleItemText = _fragments[childIndex].GetComponent<PuzzleItemWithText>();
            foreach (var pivot in _pivots)
            {
                if(pivot is DynamicPivotForImageWTextBlock textPivot && textPivot.RightText() == puzzleItemText.textItem.text)
                {
                    PuzzleHint hint = Instantiate(_puzzleHintPrefab.gameObject).GetComponent<PuzzleHint>();
                    _hint = hint.gameObject;
                    hint.Initialize(puzzleItemText.gameObject, pivot.GetGameObject());
                    // Marking the hint active holds the idle countdown until CloseHint runs.
                    ActiveHint();
                    yield break;
                }
            }
        }
    }
}
