/*
 * Asks the player to rate the game once it has been opened often enough. Every Show call bumps a
 * counter kept in PlayerPrefs. The window only appears once that counter reaches three and the
 * prefs manager's voted flag is still false. Rate opens the store page and sets the voted flag,
 * Never only sets the flag, and Later resets the counter so the prompt waits for three more Show
 * calls. All three buttons then raise the base window's back-button event.
 */
namespace Terraria.Client.GUI
{
    using WELDAZO.Terraria.ServiceLocator;
    using UnityEngine;
    using UnityEngine.UI;
    using Utilities;

    public class RateUsWindow : BaseWindow
    {
        [SerializeField] private Button _rateUsBtn;
        [SerializeField] private Button _laterBtn;
        [SerializeField] private Button _neverBtn;

        private const int TimesToShow = 3;
        private int _startedTimes;

        private const string SHOWED = "Showed";

        private const string Android_URL = "https://store.example/apps/details?id=com.example.sandboxgame";
        private const string iOS_URL = "";

        public int StartedTimes
        {
            get
            {
                // The stored value wins whenever the key exists, so the field is only a fallback
                // before the first write, when it is still zero.
                if (PlayerPrefs.HasKey(SHOWED))
                {
                    return PlayerPrefs.GetInt(SHOWED);
                }
                else
                {
                    return _startedTimes;
                }
            }

            private set
            {
                _startedTimes = value;
                PlayerPrefs.SetInt(SHOWED, _startedTimes);
            }
        }

        private bool CheckToShow()
        {
            if (Main.Instance.PrefsManager.RateUsVoted.Get())
            {
                return false;
            }
            else if (this.StartedTimes >= TimesToShow)
            {
                return true;
            }

            return false;
        }

        protected override void Awake()
        {
            base.Awake();

            this._rateUsBtn.onClick.AddListener(this.OnRateUsClicked);
            this._laterBtn.onClick.AddListener(this.OnLaterClicked);
            this._neverBtn.onClick.AddListener(this.OnNeverClicked);
        }

        public override void Show()
        {
            // Counting happens before the check: from a fresh install the first two calls stay
            // hidden, and the third and every later call show the window until a vote or Later.
            this.StartedTimes++;

            if (CheckToShow())
                base.Show();
        }

        private void OnDestroy()
        {
            this._rateUsBtn.onClick.RemoveAllListeners();
            this._laterBtn.onClick.RemoveAllListeners();
            this._neverBtn.onClick.RemoveAllListeners();
        }

        private void OnRateUsClicked()
        {
            OpenApplicationPage();

            Main.Instance.PrefsManager.RateUsVoted.Set(true);

            this.RaiseSystemBackButtonClicked();
        }

        private void OnLaterClicked()
        {
            this.StartedTimes = 0;

            this.RaiseSystemBackButtonClicked();
        }

        private void OnNeverClicked()
        {
            Main.Instance.PrefsManager.RateUsVoted.Set(true);

            this.RaiseSystemBackButtonClicked();
        }

        public static void OpenApplicationPage()
        {
            Application.OpenURL(Android_URL);
        }
    }
}
