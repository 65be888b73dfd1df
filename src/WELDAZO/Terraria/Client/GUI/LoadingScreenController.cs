/*
 * Tracks loading as a multiset of pending LoadingScreenType entries. Show adds count copies of a
 * type to both the total list and the pending list. Each UpdateProgress call removes one pending
 * copy and sets the bar to completed over total, and the screen hides itself once nothing is
 * pending. The lists start over only when a Show arrives with nothing pending, so overlapping
 * loads add up into one bar. The object survives scene loads, and if the scene at build index 0
 * loads while the screen is shown, all progress is discarded and the screen hides.
 */
using Terraria.Client.GUI;
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    using System.Collections.Generic;

    public class LoadingScreenController : MonoBehaviour, ILoadingScreen
    {
        [SerializeField]
        private ProgressBar _progressBar;
        private Task _animTask;
        private Task _exitTask;

        private Sprite[] _animationSprites;
        private bool _showed;

        [SerializeField]
        private List<LoadingScreenType> _totalProgress = new List<LoadingScreenType>();
        [SerializeField]
        private List<LoadingScreenType> _currentProgress = new List<LoadingScreenType>();
        /// <summary>
        /// Holds the world positions already counted for RenderChunklet, so repeated reports for
        /// the same chunklet advance the bar only once.
        /// </summary>
        List<Vector2i> _uniqueChunklets = new List<Vector2i>();

        private void Awake()
        {
            // The screen is kept across scene loads, so a load started in one scene can finish in
            // the next.
            DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        public void Show(int count, LoadingScreenType screenType, string text, bool removeSame = false)
        {
            // A count of zero adds no work, so the screen is not shown at all.
            if (count == 0)
                return;

            _progressBar.Init(ProgressBarType.Tiled, 500);
            _progressBar.UpdateText(ServiceLocator.Main.Instance.LocalizationController.GetDescription(UIText.Loading));
            _progressBar.ResetBar();

            _showed = true;
            gameObject.SetActive(true);

            // Totals reset only when no earlier load is still pending. Otherwise the new entries
            // join the running bar.
            if (_currentProgress.Count <= 0)
            {
                _totalProgress.Clear();
                _uniqueChunklets.Clear();
            }

            // With removeSame, earlier entries of this type are dropped from both lists before the
            // new count is added, so announcing a type again replaces its work instead of adding
            // to it. Decrementing i after RemoveAt re-checks the element that shifted into the
            // removed slot.
            if(removeSame)
            {
                for (int i = 0; i < _totalProgress.Count; i++)
                {
                    if (_totalProgress[i] == screenType)
                    {
                        _totalProgress.RemoveAt(i);
                        i--;
                    }
                }

                for (int i = 0; i < _currentProgress.Count; i++)
                {
                    if (_currentProgress[i] == screenType)
                    {
                        _currentProgress.RemoveAt(i);
                        i--;
                    }
                }
            }

            for (int i = 0; i < count; i++)
            {
                _totalProgress.Add(screenType);
                _currentProgress.Add(screenType);
            }
        }

        public void Hide(int delay = 0)
        {
            if(delay > 0)
            {
                // A positive delay hands the whole hide to Utils.DeferredCall and returns at once.
                Utils.DeferredCall(delay, () => Hide(0));
                return;
            }
            _showed = false;
            gameObject.SetActive(false);
            _progressBar.ResetBar();

            if (_animTask != null && _animTask.Running)
            {
                _animTask.Stop();
            }
        }

        public void UpdateProgress(LoadingScreenType screenType, Vector2i worldPos, string text = "")
        {
            // Reports that arrive while the screen is inactive are ignored and do not use up any
            // pending entries.
            if (!gameObject.activeInHierarchy)
                return;

            if (_currentProgress.Contains(screenType))
            {
                // A RenderChunklet report counts once per world position. A repeat returns before
                // the bar is touched.
                if (screenType == LoadingScreenType.RenderChunklet)
                {
                    if (_uniqueChunklets.Contains(worldPos))
                    {
                        return;
                    }
                    _uniqueChunklets.Add(worldPos);
                }

                // List.Remove drops only the first matching entry, so each report completes one
                // unit. A report for a type that is not pending still refreshes the bar.
                _currentProgress.Remove(screenType);
            }

            // For example, a total of 5 with 2 still pending shows a progress of 3 of 5.
            _progressBar.SetProgress(_totalProgress.Count - _currentProgress.Count, _totalProgress.Count);

            if (_currentProgress.Count <= 0)
            {
                Hide(0);
            }
        }

        public void UpdateProgress(LoadingScreenType screenType, string text = "")
        {
            // Every call through this overload uses Vector2i.Zero, so for RenderChunklet only the
            // first such report is counted.
            UpdateProgress(screenType, Vector2i.Zero, text);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            // Returning to the build-index-0 scene while the screen is shown abandons all tracked
            // progress.
            if(scene.buildIndex == 0 && _showed)
            {
                _totalProgress.Clear();
                _currentProgress.Clear();
                Hide(0);
            }
        }
    }
}
