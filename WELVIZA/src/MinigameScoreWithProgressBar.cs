/*
 * Extends the score display with a progress bar that is sized from zero to the maximum score and
 * fed every new score.
 */
using UnityEngine;
using WELVIZA.UiElements;

public class MinigameScoreWithProgressBar : MinigameScore
{
    [SerializeField] private ProgressBar _progressBar;
    
    public override void SetScore(int score)
    {
        // A negative score is stored as 0, while the bar receives the raw value.
        _score = Mathf.Clamp(score, 0, _score + _maxScore + score);
        _scoreText.text = _score.ToString();
        _progressBar.SetValue(score);
    }

    public override void SetMaxScore(int maxScore)
    {
        base.SetMaxScore(maxScore);
        _progressBar.Init(0, maxScore);
    }
}
