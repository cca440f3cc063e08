/*
 * Drives the sample-picture panel of the puzzle. When SetStatusInitialGameObjectsMessage arrives
 * with true, it sets both icons to the prototype's sample picture and wires the open button and
 * the panel's close button. Opening or closing publishes SamplePuzzleActiveMessage, which makes
 * PuzzleManager withhold hints while the panel is open. Either action also destroys any hint,
 * hides the helper, and shows the panel and the open button in opposite states.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;

namespace WELVIZA.Minigames.Puzzle
{
    public class SamplePuzzle : MonoBehaviour
    {
        [SerializeField] private PuzzleManager _puzzleManager;
        
        [Space]
        [SerializeField] private GameObject _panel;
        [SerializeField] private Image _panelIcon;
        
        [Space]
        [SerializeField] private Button _panelOpenButton;
        [SerializeField] private GameObject _secondObjectToSwitch;
        [SerializeField] private Image _openPanelButtonIcon;
        
        private IDisposable _disposable;

        private void OnEnable()
        {
            _disposable = MessageUtility.Subscribe<SetStatusInitialGameObjectsMessage>(OnMessage);
        }

        private void OnDisable()
        {
            _disposable?.Dispose();
            _disposable = null;
        }

        private void OnMessage(SetStatusInitialGameObjectsMessage message)
        {
            Init(message.Status);
        }

        /// <summary>
        /// The false status, published before fragments spawn, is ignored; the prototype is only
        /// read once the status is true.
        /// </summary>
        private void Init(bool init)
        {
            if (!init)
            {
                return;
            }
            
            PuzzlePrototype puzzlePrototype = _puzzleManager.GetPuzzlePrototype();
            
            UpdateIcon(puzzlePrototype, _openPanelButtonIcon);
            UpdateIcon(puzzlePrototype, _panelIcon);

            _panelOpenButton.onClick.AddListener(SwitchPanelTrue);

            // The first Button found inside the panel, shown or hidden, is taken as its close
            // button; a panel without one throws.
            Button closeButton = _panel.GetComponentInChildren<Button>(true);

            if (closeButton == null)
            {
                throw new Exception("Not finded Cclose panel button. Check this");
            }
            
            closeButton.onClick.AddListener(SwitchPanelFalse);
        }

        private void SwitchPanelTrue()
        {
            SwitchPanel(true);
        }

        private void SwitchPanelFalse()
        {
            SwitchPanel(false);
        }

        /// <summary>
        /// The open button and the optional second object always take the opposite state of the
        /// panel. For example, true shows the panel and hides the button.
        /// </summary>
        private void SwitchPanel(bool switcherState)
        {
            MessageExtensions.Publish(new SamplePuzzleActiveMessage(switcherState));
            
            MessageExtensions.Publish(new DestroyHintMessage());
            MessageExtensions.Publish(new HideMiniGameHelperMessage());
            
            _panelOpenButton.gameObject.SetActive(!switcherState);
            _panel.SetActive(switcherState);
            
            if (_secondObjectToSwitch != null) 
            {
                _secondObjectToSwitch.SetActive(!switcherState);
            }
        }

        /// <summary>
        /// A null icon or prototype leaves the icon untouched. Without a sample sprite, the icon
        /// keeps its current sprite but still gets preserveAspect.
        /// </summary>
        private void UpdateIcon(PuzzlePrototype puzzlePrototype, Image icon)
        {
            if (icon == null)
            {
                return;
            }

            if (puzzlePrototype == null)
            {
                return;
            }

            if (puzzlePrototype.SamplePuzzle != null)
            {
                icon.sprite = puzzlePrototype.SamplePuzzle;
            }

            icon.preserveAspect = true;
        }
    }
}
