/*
 * Keeps the score in memory only, so it starts at zero on each load. Reset zeroes it, and AddScore
 * adds to it through the Instance that Awake sets.
 */
using UnityEngine;

namespace BeltezaGames
{
    public class ScoreManager : MonoBehaviour
    {
        public static ScoreManager Instance { get; private set; }

        public int Score { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public void Reset()
        {
            Score = 0;
        }

        public void AddScore(int amount)
        {
            Score += amount;
        }
    }
}
