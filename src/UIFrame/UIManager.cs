/*
 * Tracks the current run's score and a stack of open windows, driven by Messenger events that
 * Awake subscribes to. Each passed platform adds to the score. Starting a game first saves the
 * score as the best of the current game type if it is higher, then zeroes it and closes every open
 * window from the top down. Failing opens the death window and reviving closes it, wherever it
 * sits in the stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UIFrame
{
    /// <summary>
    /// Keeps the run's score and the stack of open windows.
    /// </summary>
    public class UIManager : MSingleton<UIManager>
    {
        public DeadUI deadUI;

        private int currScore;
        private List<BaseUI> windows = new List<BaseUI>();

        void Awake()
        {
            base.Awake();
            Messenger.AddListener("Messenger_StartGame", StartGame);
            Messenger.AddListener("Messenger_GameFail", GameFail);
            Messenger.AddListener("Messenger_Revive", Revive);
            Messenger.AddListener("Messenger_HideWindow", HideWindow);
            Messenger.AddListener<int>("Messenger_PassPlatform", PassPlatform);
        }

        public int GetCurrScore()
        {
            return currScore;
        }

        private void PassPlatform(int continuousCount)
        {
            // A pass is worth continuousCount + 1 points: with 0 it adds 1, with 2 it adds 3, so
            // passes reported as 0, 1, 2 total 6.
            currScore += continuousCount + 1;
        }

        private void StartGame()
        {
            if (GameController.CurrGameType == GameType.Story)
            {
                PlayerPrefsManger.BESTSCORE_STORY = Mathf.Max(PlayerPrefsManger.BESTSCORE_STORY, currScore);
            }
            else
            {
                PlayerPrefsManger.BESTSCORE_Endless = Mathf.Max(PlayerPrefsManger.BESTSCORE_Endless, currScore);
            }
            currScore = 0;
            // Each HideWindow call removes the top entry, so the loop ends even when a window was
            // shown twice.
            while (windows.Count > 0)
            {
                HideWindow();
            }
        }

        private void GameFail()
        {
            ShowWindow(deadUI);
        }

        private void Revive()
        {
            // CloseWindow does nothing when deadUI is not in the list, so a Revive with no open
            // death window changes nothing.
            CloseWindow(deadUI);
        }

        /// <summary>
        /// Opens a window on top of the others.
        /// </summary>
        public void ShowWindow(BaseUI window)
        {
            windows.Add(window);
            window.Init();
        }

        private void HideWindow()
        {
            if (windows.Count > 0)
            {
                CloseWindow(windows[windows.Count - 1]);
            }
        }

        private void CloseWindow(BaseUI window)
        {
            if (windows.Remove(window))
            {
                window.Hide();
            }
        }
    }
}
