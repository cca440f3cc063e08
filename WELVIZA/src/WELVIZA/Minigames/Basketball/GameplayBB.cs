/*
 * Keeps the score for one game. Each throw result from the basket adds the ScoreManagerBB reward
 * for the basket's current move type. The result view's end-point event stops scoring and raises
 * OnGameComplete. GameManagerBB creates one instance per game, calls Init with the moves and reads
 * Result afterwards.
 */
using UnityEngine;
using UnityEngine.Events;
using SolroLix.Extensions;
using System.Collections.Generic;
using WELVIZA.Architecture;

namespace WELVIZA.Minigames.Basketball
{
    public class GameplayBB : BaseMonoBehaviour
    {
        /// <summary>
        /// Stored as given, without copying. BasketBB makes its own list before consuming it.
        /// </summary>
        private IEnumerable<BasketBB.MoveType> _moves;
        [SerializeField] private BasketBB _basket;
        [SerializeField] private ResultViewBB _resultView;

        private int _rating;
        private int _goldReward;
        private bool _isEndPointReached;

        public UnityAction OnGameComplete;
        public UnityAction OnHitTarget;

        public (int, int) Result()
        {
            return (_goldReward, _rating);
        }

        public IEnumerable<BasketBB.MoveType> Moves => _moves;

        private void OnEnable()
        {
            _basket.OnScoreChanged += CheckBallHit;
            _resultView.OnReachEndPoint += AfterReachEndPoint;
        }

        private void OnDisable()
        {
            _basket.OnScoreChanged -= CheckBallHit;
            _resultView.OnReachEndPoint -= AfterReachEndPoint;
        }

        public void Init(IEnumerable<BasketBB.MoveType> moves)
        {
            _moves = moves;
            // Totals are not reset here. They start at zero because each game uses a new instance.
            _isEndPointReached = false;
        }

        private void CheckBallHit(bool isHitTarget)
        {
            if (!isHitTarget)
                return;

            ChangeResult();
            // Raised on every hit, including after the end point, when ChangeResult adds nothing.
            OnHitTarget?.Invoke();
        }

        private void ChangeResult()
        {
            if (_isEndPointReached)
                return;

            _goldReward += ScoreManagerBB.Reward(_basket.Type).Item1;
            _rating += ScoreManagerBB.Reward(_basket.Type).Item2;
        }

        private void AfterReachEndPoint()
        {
            _isEndPointReached = true;
            SoundManagerBB.Instance.PlayGameEndSound();
            OnGameComplete?.Invoke();
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            if (_basket.IsNullOrDefault())
            {
                _basket = FindObjectOfType<BasketBB>();
            }
            if (_resultView.IsNullOrDefault())
            {
                _resultView = FindObjectOfType<ResultViewBB>();
            }
        }
    }
}
