/*
 * Runs a drag-and-drop picture puzzle. Init reads a PuzzlePrototype, collects the IPivot targets
 * under this object and starts Spawner, which shuffles one right fragment per pivot sprite
 * together with the prototype's wrong fragments into the fragment panel. Drag start and end arrive
 * as messages. FinishDragnDrop matches the dropped sprite to an open pivot, then either settles
 * the fragment through StayFragment and RemoveFragment or sends it back through RevertFragment.
 * Each settled fragment takes its pivot out of _pivots and raises the delivered count, and the
 * game completes when that count reaches the pivot total fixed at the end of spawning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;
using WELVIZA.Helper;
using WELVIZA.Messages;
using WELVIZA.Sounds;
using Random = UnityEngine.Random;

namespace WELVIZA.Minigames.Puzzle
{
    public class PuzzleManager : MiniGameManagerExtended
    {
        [Header("Standard Settings")]
        [SerializeField] protected PuzzleItem _puzzleItemPrefab;
        [SerializeField] protected PuzzleHint _puzzleHintPrefab;
        [SerializeField] protected GameObject _panelForFragments;
        [SerializeField] private ScrollViewSystem _scrollViewSystem;
        [SerializeField] private Canvas _canvas;

        protected PuzzlePrototype _puzzlePrototype;
        /// <summary>
        /// Decoy sprites that no pivot expects; dropping one plays the wrong-fragment speech.
        /// </summary>
        private List<Sprite> _wrongFragments = new List<Sprite>();
        /// <summary>
        /// Pivots still waiting for their fragment. Filled pivots are removed, so sprite lookups
        /// here only find open targets.
        /// </summary>
        protected List<IPivot> _pivots = new List<IPivot>();
        private List<Sprite> _spriteFragments = new List<Sprite>();
        /// <summary>
        /// Spawned fragment items not yet delivered; StartHint only picks its fragment from this
        /// list.
        /// </summary>
        protected List<PuzzleItem> _fragments = new List<PuzzleItem>();

        private IDisposable[] _disposables;

        /// <summary>
        /// Raised once per settled fragment; completion fires when it equals _quantityAllFragments.
        /// </summary>
        private int _quantityDeliveredFragments;
        private int _quantityAllFragments;
        private bool _isSamplePuzzleActive;

        protected bool _isDragnDropActive;
        /// <summary>
        /// Uniform scale applied to every spawned fragment item.
        /// </summary>
        protected float _itemScale;
        /// <summary>
        /// Half-width of the hit box around a pivot in CheckForHit; _offsetY is its half-height.
        /// </summary>
        private float _offsetX;
        private float _offsetY;

        protected GameObject _hint;

        private HelperSpeechSO _speechForNotRightPlace;
        private HelperSpeechSO _speechForWrongFragments;

        /// <summary>
        /// Editor-time only: a missing scroll view is looked up in the scene, and a missing canvas
        /// is taken from this object.
        /// </summary>
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            
            if (ReferenceEquals(_scrollViewSystem, null))
            {
                _scrollViewSystem = FindObjectOfType<ScrollViewSystem>();
            }
            
            if (_canvas.IsNullOrDefault())
            {
                _canvas = GetComponent<Canvas>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            // The three subscriptions are kept so OnDisable can dispose them; each enable creates
            // fresh ones.
            _disposables = new IDisposable[]
            {
                MessageUtility.Subscribe<DragnDropIsStartedMessage>(OnMessage),
                MessageUtility.Subscribe<DragnDropIsEndedMessage>(OnMessage),
                MessageUtility.Subscribe<SamplePuzzleActiveMessage>(OnMessage)
            };
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            _disposables?.Dispose();
            _disposables = null;
        }

        private void OnMessage(DragnDropIsStartedMessage message)
        {
            _isDragnDropActive = true;
        }

        private void OnMessage(DragnDropIsEndedMessage message)
        {
            FinishDragnDrop(message.Fragment);
        }

        private void OnMessage(SamplePuzzleActiveMessage message)
        {
            SetSamplePuzzleActivity(message.Value);
        }

        protected override void Init(MiniGamePrototype puzzlePrototype)
        {
            base.Init(puzzlePrototype);
            
            // A prototype of another type is logged and Init returns before any state is set, so
            // nothing spawns.
            if (puzzlePrototype is not PuzzlePrototype puzzleProto)
            {
                Debug.LogError(
                    $"PuzzleManager received {puzzlePrototype.name}, but it's not PuzzleProtorype. Check this");
                return;
            }
            
            _puzzlePrototype = puzzleProto;
            _itemScale = _puzzlePrototype.itemScale;

            _offsetX = _puzzlePrototype.offsetX;
            _offsetY = _puzzlePrototype.offsetY;

            _speechForNotRightPlace = _puzzlePrototype.wrongSpeech;
            _speechForWrongFragments = _puzzlePrototype.wrongFragmentSpeech;
            
            // Takes the prototype's own list, replacing the field's initial empty list.
            _wrongFragments = _puzzlePrototype.wrongFragments;
            
            _quantityDeliveredFragments = 0;
            
            // Pivots are gathered afresh from children on each Init. Their order from
            // GetComponentsInChildren decides which spawn index belongs to which pivot in Spawner.
            _pivots.Clear();
            _pivots.AddRange(GetComponentsInChildren<IPivot>());
            StartCoroutine(Spawner());
        }

        private void StartDragnDrop(GameObject uselessGameObject)
        {
            _isDragnDropActive = true;
        }

        /// <summary>
        /// Runs on every drag end. It closes any hint and clears the drag flag before judging the
        /// drop. The first open pivot whose right sprite equals the dragged sprite is the target.
        /// There are three outcomes: a target within the hit box settles the fragment; a target
        /// that was missed plays the not-right-place speech and reverts; no target plays the
        /// wrong-fragment speech and reverts.
        /// </summary>
        protected virtual void FinishDragnDrop(GameObject fragment)
        {
            MessageExtensions.Publish(new MiniGamePrototypeMessage(_puzzlePrototype));
            
            CloseHint();
            
            _isDragnDropActive = false;
            
            Sprite targetSprite = fragment.GetComponent<Image>().sprite;

            IPivot currentPivot = _pivots.FirstOrDefault(p => p.GetRightSprite() == targetSprite);

            if (currentPivot !=  null)
            {
                GameObject targetPivot = currentPivot.GetGameObject(); 
            
                // Compares world positions: the pivot's transform against the fragment's
                // RectTransform.
                if (CheckForHit(targetPivot.transform.position, fragment.GetComponent<RectTransform>()))
                {
                    StayFragment(fragment, targetPivot);
                    return;
                }

                PlayNotifierSpeech(_speechForNotRightPlace);
            }
            else
            {
                PlayNotifierSpeech(_speechForWrongFragments);
            }

            RevertFragment(fragment);
        }
        
        /// <summary>
        /// Order of steps: the delivered message is published, and the target's own drag component,
        /// if it has one, is disabled. RemoveFragment then counts the delivery and may raise
        /// completion, and only after that the pivot is activated. Last, the PuzzleItem on the
        /// drag's start parent leaves _fragments and Destroying is called on the drag component.
        /// </summary>
        protected virtual void StayFragment(GameObject fragment, GameObject finishParent)
        {
            MessageExtensions.Publish(new PuzzleItemDeliveredMessage(fragment));
            
            PuzzleDragDrop puzzleDragDrop = fragment.GetComponent<PuzzleDragDrop>();

            if (finishParent.TryGetComponent(out PuzzleDragDrop dragDrop))
            {
                dragDrop.enabled = false;
            }

            RemoveFragment(finishParent.GetComponent<IPivot>());
            
            finishParent.GetComponent<IPivot>().Activate();
            
            GameObject startParent = puzzleDragDrop.GetStartParent();
            
            _fragments.Remove(startParent.GetComponent<PuzzleItem>());
            
            puzzleDragDrop.Destroying();
        }

        /// <summary>
        /// Failure path: counts an attempt through CalculateAttempts and plays the failure sound.
        /// When a canvas is set, it spawns the failure effect at the fragment's position, then
        /// sends the fragment back to the panel.
        /// </summary>
        protected void RevertFragment(GameObject fragment)
        {
            CalculateAttempts();
            
            ISoundManager.Instance.PlayOneShot("minigame_drag_end_failure", SoundType.Effects);
                        
            if (!_canvas.IsNullOrDefault())
            {
                MessageExtensions.Publish(new SpawnPuzzleVfxMessage(fragment.transform.position, false, _canvas.transform));
            }
            
            fragment.GetComponent<PuzzleDragDrop>().RevertFragmentFromPanel();
        }

        /// <summary>
        /// Success bookkeeping. Example: the first delivery makes the count 1 and calls
        /// PlaySpeech(2); with 4 pivots, OnGameCompleted fires on the fourth delivery.
        /// </summary>
        protected void RemoveFragment(IPivot currentPivot)
        {
            _pivots.Remove(currentPivot);
            
            _quantityDeliveredFragments++;
            PlaySpeech(_quantityDeliveredFragments + 1);
            
            ISoundManager.Instance.PlayOneShot("minigame_drag_end_success", SoundType.Effects);
                        
            if (!_canvas.IsNullOrDefault())
            {
                MessageExtensions.Publish(new SpawnPuzzleVfxMessage(currentPivot.GetGameObject().transform.position, true, _canvas.transform));
            }

            if (_quantityDeliveredFragments == _quantityAllFragments)
            {
                OnGameCompleted?.Invoke();
            }
        }

        /// <summary>
        /// Strict box test. With a pivot at (100,200) and offsets 30 and 20, a hit needs x in
        /// (70,130) and y in (180,220); a point exactly on an edge misses.
        /// </summary>
        protected bool CheckForHit(Vector2 pivot, RectTransform rectTransform)
        {
            Vector3 rectTransformPosition = rectTransform.position;
            
            return pivot.x - _offsetX < rectTransformPosition.x && pivot.x + _offsetX > rectTransformPosition.x
                                                                && pivot.y - _offsetY < rectTransformPosition.y &&
                                                                pivot.y + _offsetY > rectTransformPosition.y;
        }

        /// <summary>
        /// No hint while a fragment is being dragged or while the sample picture panel is open.
        /// </summary>
        protected override bool IsHintNotNeeded()
        {
            return base.IsHintNotNeeded() || _isDragnDropActive || _isSamplePuzzleActive;
        }

        /// <summary>
        /// After the base hint, places one PuzzleHint that links the first visible listed fragment
        /// with an open pivot to that pivot. Wrong fragments have no pivot and are skipped. An
        /// error is logged if the loop ends without placing a hint.
        /// </summary>
        protected override IEnumerator StartHint()
        {
            yield return base.StartHint();

            // A puzzle with no scroll view of picture fragments (the column puzzle) has no picture
            // hint; its own hint follows.
            if (_scrollViewSystem == null)
            {
                yield break;
            }

            foreach (GameObject item in _scrollViewSystem.GetActiveItems())
            {
                // A visible item no longer in the fragment list (delivered and destroyed) is
                // skipped.
                PuzzleItem listedItem = item == null ? null : _fragments.FirstOrDefault(f => f == item.GetComponent<PuzzleItem>());
                if (listedItem == null)
                {
                    continue;
                }

                GameObject fragmentPicture = listedItem.GetFragmentImage().gameObject;
                Sprite fragmentSprite = fragmentPicture.GetComponent<Image>().sprite;
                IPivot rightPivot = _pivots.FirstOrDefault(p => p.GetRightSprite() == fragmentSprite);

                if (rightPivot == null)
                {
                    continue;
                }

                // The hint object is kept in _hint so CloseHint can destroy it at the next drag
                // end.
                PuzzleHint hint = Instantiate(_puzzleHintPrefab.gameObject).GetComponent<PuzzleHint>();
                _hint = hint.gameObject;
                
                hint.Initialize(fragmentPicture, rightPivot.GetGameObject());
                
                ActiveHint();
                
                yield break;
            }
            
            Debug.LogError("All active items is wrong items. Check this");
        }

        protected override void CloseHint()
        {
            base.CloseHint();

            if (_hint != null)
            {
                Destroy(_hint);
            }
        }

        /// <summary>
        /// Shuffle example: 3 pivots and 2 wrong sprites give indices 0–4, drawn in random order
        /// without repeats. Indices 3 and 4 become _wrongFragments[0] and [1], and 0–2 become the
        /// pivot sprites. SetStatusInitialGameObjectsMessage goes out false before spawning and
        /// true one frame later, after AfterLaunchMiniGameMessage.
        /// </summary>
        private IEnumerator Spawner()
        {
            MessageExtensions.Publish(new SetStatusInitialGameObjectsMessage(false));
            
            // Each pivot is initialised before its right sprite is read, so _spriteFragments
            // follows the order of _pivots.
            foreach (var pivot in _pivots)
            {
                pivot.Init();
                
                var sprite = pivot.GetRightSprite();
                _spriteFragments.Add(sprite);
            }
            
            List<int> itemsAvailable = new List<int>();

            for (int i = 0; i < _spriteFragments.Count + _wrongFragments.Count; i++)
            {
                itemsAvailable.Add(i);
            }

            while (itemsAvailable.Count > 0)
            {
                int currentIndex = itemsAvailable[Random.Range(0, itemsAvailable.Count)];
                
                itemsAvailable.Remove(currentIndex);
                
                if (currentIndex > _spriteFragments.Count - 1)
                {
                    SpawnFragment(_wrongFragments[currentIndex - _spriteFragments.Count], currentIndex);
                }
                else
                {
                    SpawnFragment(_spriteFragments[currentIndex], currentIndex);
                }
            }

            yield return null;
            
            // Fixed after the spawn frame from the pivot count, so wrong fragments never count
            // toward completion.
            _quantityAllFragments = _pivots.Count;
            
            MessageExtensions.Publish(new AfterLaunchMiniGameMessage());
            
            MessageExtensions.Publish(new SetStatusInitialGameObjectsMessage(true));
        }

        /// <summary>
        /// Places one item under the fragment panel. An index below the pivot count takes that
        /// pivot's pop-up sprite when it has one. The item is named by its index, its drag
        /// component gets this object's Canvas, and the item joins _fragments.
        /// </summary>
        protected virtual void SpawnFragment(Sprite sprite, int index)
        {
            GameObject itemGameObject = Instantiate(_puzzleItemPrefab.gameObject, _panelForFragments.transform);

            PuzzleItem item = itemGameObject.GetComponent<PuzzleItem>();
            
            Image fragment = item.GetFragmentImage();
            
            if (index < _pivots.Count)
            {
                Sprite popUpSprite = _pivots[index].GetPopUpSprite();
                
                if (popUpSprite != null)
                {
                    item.GetComponent<PopUp>().SetSprite(popUpSprite);
                }
            }
            
            fragment.sprite = sprite;
            fragment.preserveAspect = true;
            
            item.gameObject.GetComponentInChildren<PuzzleDragDrop>().SetCanvas(GetComponent<Canvas>());

            item.gameObject.transform.localScale = Vector3.one * _itemScale;
            item.gameObject.name = index.ToString();

            _fragments.Add(item);
        }

        public PuzzlePrototype GetPuzzlePrototype()
        {
            return _puzzlePrototype;
        }

        /// <summary>
        /// Set by SamplePuzzleActiveMessage and read by IsHintNotNeeded.
        /// </summary>
        private void SetSamplePuzzleActivity(bool isSamplePuzzleActive)
        {
            _isSamplePuzzleActive = isSamplePuzzleActive;
        }
    }
}
