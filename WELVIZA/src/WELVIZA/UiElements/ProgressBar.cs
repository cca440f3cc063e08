/*
 * Holds a value inside a start-to-end range together with its fraction, and raises onChanged with
 * the fraction whenever either is set.
 */
namespace WELVIZA.UiElements
{
    using System;
    using UnityEngine;

    public class ProgressBar : MonoBehaviour
    {
        public event Action<float> onChanged;

        public float StartValue { get; private set; }
        public float EndValue { get; private set; }
        public float Progress { get; private set; }
        public float Division { get; private set; }
        public float Value { get; private set; }

        public void SetValue(float value)
        {
            Value = value;
            // The result is not clamped: with Init(0, 5), SetValue(2) gives 0.4 and SetValue(7)
            // gives 1.4.
            Progress = (Value - StartValue) / Division;
            onChanged?.Invoke(Progress);
        }

        public void SetProgress(float progress)
        {
            Progress = progress;
            // The inverse of SetValue: with range 0 to 5, progress 0.6 gives Value 3.
            Value = StartValue + Division * progress;
            onChanged?.Invoke(Progress);
        }

        public void Init(float startValue, float endValue)
        {
            StartValue = startValue;
            EndValue = endValue;
            // Equal start and end give Division 0. Progress then becomes NaN (0/0), and later
            // values are NaN or infinite.
            Division = EndValue - StartValue;
            Value = StartValue;
            Progress = (Value - StartValue) / Division;
            onChanged?.Invoke(Progress);
        }
    }
}
