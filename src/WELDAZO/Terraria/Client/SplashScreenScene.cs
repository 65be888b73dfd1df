/*
 * Boot scene script: starts analytics, forwards logged errors and exceptions to it, and loads the
 * scene at build index 1 in the background, activating it once loading is ready.
 */
using System.Collections;
using WELDAZO.Terraria.Client.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELDAZO.Terraria.Client
{
	public class SplashScreenScene : MonoBehaviour
	{
		#region Variables
		private AsyncOperation _load;
		#endregion

		#region Private Fields
		/// <summary>
		/// Static, so the log handler is attached once per run even if this scene loads again.
		/// </summary>
		private static bool _isExceptionHandlingSetup;
		#endregion

		#region MonoBehaviour
		private void Awake()
		{
			AnalyticsManager.Instance.Init();
			SetupExceptionHandling();
		}

		private IEnumerator Start()
		{
			_load = SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
			// With activation held back, Unity stops reported progress at 0.9 until activation is
			// allowed, which the loop below waits for.
			_load.allowSceneActivation = false;

			while (_load.progress < 0.9f)
			{
				yield return null;
			}

			_load.allowSceneActivation = true;
		}

		#endregion

		#region Private Methods
		private static void SetupExceptionHandling()
		{
			if (!_isExceptionHandlingSetup)
			{
				_isExceptionHandlingSetup = true;
				Application.logMessageReceived += HandleException;
			}
		}

		private static void HandleException(string condition, string stackTrace, LogType type)
		{
			// Warnings, asserts and plain logs are not sent.
			if (type == LogType.Exception || type == LogType.Error)
			{
				AnalyticsManager.Instance.SendError(type, condition, stackTrace);
			}
		}
		#endregion
	}
}
