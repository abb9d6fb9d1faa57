using UnityEngine;

namespace BeltezaGames
{
    public class CoinManager : MonoBehaviour
    {
        private const string COINS_PPK = "COINS";

        public static CoinManager Instance { get; private set; }

        /// <summary>Kept in PlayerPrefs, so the coins stay from one start to the next.</summary>
        public int Coins
        {
            get => PlayerPrefs.GetInt(COINS_PPK, 0);
            private set => PlayerPrefs.SetInt(COINS_PPK, value);
        }

        private void Awake()
        {
            Instance = this;
        }

        public void AddCoins(int amount)
        {
            Coins += amount;
        }
    }
}
