/*
 * Hides the main UI object assigned in the scene when DisableMainUI is called, through the
 * Instance set in Awake.
 */
using UnityEngine;

namespace BeltezaGames.UI
{
    public class SceneLoader : MonoBehaviour
    {
        public static SceneLoader Instance { get; private set; }

        [SerializeField]
        private GameObject mainUI;

        private void Awake()
        {
            Instance = this;
        }

        public void DisableMainUI()
        {
            mainUI.SetActive(false);
        }
    }
}
