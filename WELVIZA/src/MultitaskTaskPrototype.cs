/*
 * Runs an ordered chain of sub-steps as one task, creating one controller per configured step and
 * moving between them when each reports a state change. Subscribe builds the controllers in the
 * same order as _stepDates, and Update then starts the chain at the last controller, so steps run
 * from the highest index down to zero. Completing a step moves one index down, and completing
 * index 0 marks the whole task complete. Tutorial arrows spawned for button steps are kept in
 * _trash and destroyed, along with the controllers, in UnSubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.QuestSystem.MultitaskTasks;

[CreateAssetMenu(
        fileName = "New Multitask Task Prototype",
        menuName = "Tasks/Prototypes/Multitask Task Prototype")
]
public class MultitaskTaskPrototype : AwaitActionTaskPrototype
{
    #region Public

    public List<MultitaskStepData> StepDates => _stepDates;

    public override void Subscribe()
    {
        foreach (var dataByStep in _stepDates)
        {
            MultitaskStep component;
            // A step with a sub-task is driven by that sub-task; any other step becomes a button
            // helper that gets the arrow factory below.
            if (dataByStep.SubTask != null)
            {
                component = new MultitaskStepSubTask(dataByStep);
            }
            else
            {
                component = new UiComponentHelperButton(dataByStep, CreateTutorialArrow);
            }

            component.onStateChanged += StateChanged;
            _controllers.Add(component);
        }
    }

    /// <summary>
    /// Spawns an arrow as a child of the step's button and applies the step's offsets.
    /// </summary>
    private GameObject CreateTutorialArrow(Transform button, MultitaskStepData data)
    {
        var tutorialArrow = Instantiate(TutorialArrow, button);
        tutorialArrow.transform.localPosition = data.TutorialArrowPositionOffset;
        tutorialArrow.transform.Rotate(data.TutorialArrowRotationOffset);
        // A zero scale keeps the prefab's own size; otherwise a UI arrow takes x and y as width
        // and height, and a non-UI arrow takes the whole vector as its local scale.
        if (data.TutorialArrowScale != Vector3.zero)
        {
            if (tutorialArrow.TryGetComponent(out RectTransform tutorialArrowRectTransform))
            {
                tutorialArrowRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                    data.TutorialArrowScale.x);
                tutorialArrowRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    data.TutorialArrowScale.y);
            }
            else
            {
                tutorialArrow.transform.localScale = data.TutorialArrowScale;
            }
        }

        _trash.Add(tutorialArrow);
        return tutorialArrow;
    }

    #endregion


    #region Internal

    [SerializeField]
    private List<MultitaskStepData> _stepDates = new List<MultitaskStepData>();

    private List<GameObject> _trash = new List<GameObject>();
    private List<MultitaskStep> _controllers = new List<MultitaskStep>();

    /// <summary>
    /// -1 means no step has become active yet, which Update uses as the signal to start the chain.
    /// </summary>
    [NonSerialized]
    private int _activeController = -1;

    private int GetNext()
    {
        return -1;
    }

    private int GetPrevious()
    {
        return 1;
    }

    /// <summary>
    /// Worked example with 3 steps: Update activates index 2, whose Active report sets
    /// _activeController to 2; index 3 is out of range, so nothing is switched off. When index 2
    /// completes, RunStep(2, -1) activates index 1, whose Active report then switches off index 2.
    /// </summary>
    private void StateChanged(MultitaskStep step, MultitaskStepState state)
    {
        var stepIndex = _controllers.IndexOf(step);

        switch (state)
        {
            case MultitaskStepState.Inactive:
            {
                RunStep(stepIndex, GetPrevious());
                break;
            }
            case MultitaskStepState.Completed:
            {
                RunStep(stepIndex, GetNext());
                break;
            }
            case MultitaskStepState.Active:
            {
                _activeController = stepIndex;
                if (_activeController + GetPrevious() < _controllers.Count)
                {
                    _controllers[GetPrevious() + _activeController].SetActive(false);
                }
                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }
    }

    /// <summary>
    /// Steps already completed are switched off and skipped by recursing in the same direction;
    /// going below 0 finishes the task, while going past the end does nothing.
    /// </summary>
    private void RunStep(int idx, int shift)
    {
        var newIndex = idx + shift;
        if (newIndex < 0)
        {
            MarkComplete();
            return;
        }
        if (newIndex >= _controllers.Count)
        {
            return;
        }

        var newController = _controllers[newIndex];
        if (newController.WasCompleted())
        {
            _controllers[newIndex].SetActive(false);
            RunStep(newIndex, shift);
            return;
        }

        newController.SetActive(true);
    }

    public override void Update()
    {
        // Subscribe must have built at least one controller, because Last throws on an empty list;
        // the call repeats each frame until a step reports Active.
        if (_activeController < 0)
        {
            _controllers.Last().SetActive(true);
            return;
        }

        _controllers[_activeController].Update();
    }

    public override void UnSubscribe()
    {
        // Iterates over a copy so the list is not walked while objects are being destroyed.
        foreach (var trashObject in _trash.ToList())
        {
            Destroy(trashObject);
        }

        _trash.Clear();
        foreach (var multitaskStep in _controllers)
        {
            multitaskStep.onStateChanged -= StateChanged;
        }

        _controllers.Clear();
        // Resetting to -1 lets a later Subscribe and Update start again from the last step.
        _activeController = -1;
    }

    #endregion
}
