/*
 * Quiz difficulty settings where each reward step stands for one question, so the question count
 * is the list length, and a wrong answer drops the set number of levels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Quiz
{
    public class QuizDifficultySO : BaseDifficultySO
    {
        [SerializeField] private List<QuizReward> _rewardSteps = new List<QuizReward>();

        [Tooltip("Number of levels down in case of an incorrect answer")]
        [SerializeField] private int _numberOfLevelsDown = default;

        public int QuestionCount => _rewardSteps.Count;
        public int NumberOfLevelsDown => _numberOfLevelsDown;
        public List<QuizReward> Rewards => _rewardSteps;
    }
}
