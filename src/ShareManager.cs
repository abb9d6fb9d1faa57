/*
 * Publishes its instance in Awake and names the screenshot file, screenshot.png in the persistent
 * data folder, recomputing the path on each read.
 */
using System.IO;
using UnityEngine;

namespace BeltezaGames
{
    public class ShareManager : MonoBehaviour
    {
        public static ShareManager Instance { get; private set; }

        /// <summary>Where the screenshot to share is saved.</summary>
        public string ScreenshotPath => Path.Combine(Application.persistentDataPath, "screenshot.png");

        private void Awake()
        {
            Instance = this;
        }
    }
}
