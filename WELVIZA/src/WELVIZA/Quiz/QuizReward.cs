/*
 * Serializable quiz reward of integer coins and points.
 */
using System;
using UnityEngine;

namespace WELVIZA.Quiz {
    [Serializable]
    public struct QuizReward {
        public int Coins;
        public int Points;
    }
}
