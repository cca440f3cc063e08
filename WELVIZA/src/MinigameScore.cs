using TMPro;
using UnityEngine;

/// <summary>
/// Mini-game score shown as a number, with the score needed to win.
/// </summary>
public class MinigameScore : MonoBehaviour
{
    [SerializeField] protected TMP_Text _scoreText;

    protected int _score;
    protected int _maxScore;

    public virtual void SetScore(int score)
    {
        _score = score;
        _scoreText.text = _score.ToString();
    }

    public virtual void SetMaxScore(int maxScore)
    {
        _maxScore = maxScore;
    }
}
