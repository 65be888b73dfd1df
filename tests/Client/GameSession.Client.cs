/*
 * Reads client UI and audio state by finding live components and filtering their children by
 * object name. Menu reads are driven by button taps and undone by back taps, so the menu ends
 * where it started.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Sound;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        public void RestartHost()
        {
            // Preferences are written before Relaunch closes Main and loads scene 0 again.
            PlayerPrefs.Save();
            Relaunch();
        }

        public AudioSource MenuMusic()
        {
            return Find<SoundController>().GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.clip.name == "_mainMenuMusic");
        }

        public string PlayerNameHeader()
        {
            Tap<PlayWindow>("_playButton");
            Tap<PlayerWindow>("_createPlayerButton");
            string header = Label(Find<EnterWindow>(), "_headerText");
            // The two back taps undo the play and create-player taps in reverse order, so the menu
            // is back at its start before the header is returned.
            Tap<EnterWindow>("_backButton");
            Tap<PlayerWindow>("_backButton");
            return header;
        }

        public float HeartsFill()
        {
            // Only active red and gold fills count: two full hearts at 1 and a half heart at 0.5
            // give 2.5.
            return Find<HeartsController>().GetComponentsInChildren<Image>()
                .Where(i => i.name == "_redFill" || i.name == "_goldFill")
                .Where(i => i.gameObject.activeInHierarchy)
                .Sum(i => i.fillAmount);
        }
    }
}
