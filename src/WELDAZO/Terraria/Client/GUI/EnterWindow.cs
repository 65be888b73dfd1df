/*
 * Provides a name entry dialog for both a new player name and a new world name, with a difficulty
 * picker that is offered only for worlds. Show picks the mode and fills in the header and a random
 * name. The Enter button raises EditEnded with the typed text and the current difficulty. The
 * random button refills the field from the name source of the current mode. _isShowed records
 * whether the difficulty panel animation was last sent Show or Hide.
 */
using System;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class EnterWindow : BaseWindow
    {
        [SerializeField] private Text _headerText;
        [SerializeField] private InputField _inputField;
        [SerializeField] private Button _enterButton;
        [SerializeField] private Button _randomButton;
        [SerializeField] private Button _difficultyButton;
        [SerializeField] private Text _difficultyText;
        [SerializeField] private Animator _animator;
        [SerializeField] private Button _easyButton;
        [SerializeField] private Button _normalButton;
        [SerializeField] private Button _hardButton;
        
        /// <summary>
        /// True after a Show trigger on the difficulty panel and false after Hide. It decides which
        /// trigger the next click on the difficulty button sends.
        /// </summary>
        private bool _isShowed;
        private Difficulty _difficulty;
        private EnterNameWindowType _windowType;

        public event Action<string, Difficulty> EditEnded = delegate {  };

        protected override void Awake()
        {
            base.Awake();
            _difficultyButton.onClick.AddListener(OnDifficultiesClicked);
            _easyButton.onClick.AddListener(() => OnDifficultyClicked(Difficulty.Easy));
            _normalButton.onClick.AddListener(() => OnDifficultyClicked(Difficulty.Normal));
            _hardButton.onClick.AddListener(() => OnDifficultyClicked(Difficulty.Hard));
            _enterButton.onClick.AddListener(() =>
            {
                // The text is passed as typed and may be empty. Listeners decide what to do with
                // an empty name.
                EditEnded(_inputField.text, _difficulty);
            });
            
            _randomButton.onClick.AddListener(() =>
            {
                switch (_windowType)
                {
                    case EnterNameWindowType.PlayerName:
                        _inputField.text = Main.Instance.LocalizationController.GetRandomNickName();
                        break;
                    case EnterNameWindowType.Worldname:
                        _inputField.text = Main.Instance.LocalizationController.GetRandomWorldName();
                        break;
                }
            });
        }

        public void Show(EnterNameWindowType windowType)
        {
            // Stored so the random button, which is bound once in Awake, knows which name source
            // to use.
            _windowType = windowType;
            switch (windowType)
            {
                case EnterNameWindowType.PlayerName:
                    _headerText.text = Main.Instance.LocalizationController.GetDescription(UIText.EnterPlayerName);
                    _inputField.text = Main.Instance.LocalizationController.GetRandomNickName();
                    // _difficulty is not reset in this mode, so EditEnded carries whatever value
                    // the last world entry left.
                    _difficultyButton.gameObject.SetActive(false);
                    break;
                
                case EnterNameWindowType.Worldname:
                    _headerText.text = Main.Instance.LocalizationController.GetDescription(UIText.EnterWorldName);
                    // Each world entry starts at Normal, and the label is set to match: the
                    // localized Difficulty word, a space, then the localized Normal word.
                    _difficulty = Difficulty.Normal;
                    _difficultyText.text = String.Format("{0} {1}", Main.Instance.LocalizationController.GetDescription(UIText.Difficulty), Main.Instance.LocalizationController.GetDescription(UIText.Normal));
                    _inputField.text = Main.Instance.LocalizationController.GetRandomWorldName();
                    _difficultyButton.gameObject.SetActive(true);
                    break;
            }
            base.Show();
        }

        private void OnDifficultiesClicked()
        {
            if (_isShowed)
            {
                _isShowed = false;
                _animator.SetTrigger("Hide");
            }
            else
            {
                _isShowed = true;
                _animator.SetTrigger("Show");
            }
        }

        /// <summary>
        /// Stores the choice and rewrites the label in the same two-part format that Show uses. It
        /// always closes the panel afterward.
        /// </summary>
        private void OnDifficultyClicked(Difficulty difficulty)
        {
            _difficulty = difficulty;
            switch (difficulty)
            {
                case Difficulty.Easy:
                    _difficultyText.text = String.Format("{0} {1}", Main.Instance.LocalizationController.GetDescription(UIText.Difficulty), Main.Instance.LocalizationController.GetDescription(UIText.Easy));
                    break;
                
                case Difficulty.Normal:
                    _difficultyText.text = String.Format("{0} {1}", Main.Instance.LocalizationController.GetDescription(UIText.Difficulty), Main.Instance.LocalizationController.GetDescription(UIText.Normal));
                    break;
                
                case Difficulty.Hard:
                    _difficultyText.text = String.Format("{0} {1}", Main.Instance.LocalizationController.GetDescription(UIText.Difficulty), Main.Instance.LocalizationController.GetDescription(UIText.Hard));
                    break;
            }

            _isShowed = false;
            _animator.SetTrigger("Hide");
        }

        public override void Hide()
        {
            // Only the flag is cleared and no Hide trigger is sent, so the next click on the
            // difficulty button sends Show.
            _isShowed = false;
            base.Hide();
        }
    }
}
