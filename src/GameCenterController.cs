/*
 * Wraps Unity's Social API on top of the Google Play Games platform. The constructor activates the
 * platform and starts sign-in at once; the sign-in result is saved to prefs and passed to
 * Connected. The player id, the sign-in state and the achievements screen are all read straight
 * from Social.localUser and Social.
 */
using System;
using GooglePlayGames;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterController
{
    /// <summary>
    /// Starts with an empty handler, so Connected can be raised without a null check even when
    /// nobody has subscribed.
    /// </summary>
    public event Action<bool> Connected = (a) => { };

    private IMainInstance _mainInstance;

    /// <summary>
    /// Create a controller
    /// </summary>
    /// <param name="mainInstance"></param>
    public GameCenterController(IMainInstance mainInstance)
    {
        _mainInstance = mainInstance;
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        Connect();
    }

    public string PlayerId
    {
        get { return Social.localUser.id; }
    }

    public bool IsConnected
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    public void Connect()
    {
        // Skips authentication when already signed in, so Connected and the prefs flag are updated
        // only by a real sign-in attempt.
        if (!IsConnected)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                _mainInstance.PrefsManager.SocialSignedComponent.Set(success);
                Connected(success);
            });
        }
    }

    /// <summary>
    /// Show achievements
    /// </summary>
    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }
}
