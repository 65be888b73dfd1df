/*
 * Dialog for NPC conversations. For the guide it shows a localized tip with a button for the next
 * one; for the potion seller it alternates between two localized lines and hides that button. The
 * close button also clears GameUI's record of the current NPC. The shop button hides the window
 * and opens the shop through GameUI, keeping that record.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class GuideWindow : BaseWindow
    {
        [SerializeField] private Text _tipText;

        [SerializeField] private Button _nextTipButton;

        [SerializeField] private Button _closeButton;

        [SerializeField] private Button _shopButton;

        public event Action QuestClicked = delegate { };

        protected override void Awake()
        {
            base.Awake();
            // The close button passes true, which is the path that resets
            // GameUI.Instance.NpcEntityId.
            _closeButton.onClick.AddListener(() => { Hide(true); });
            _nextTipButton.onClick.AddListener(() =>
            {
                _tipText.text = Main.Instance.LocalizationController.GetTip();

            });
            _shopButton.onClick.AddListener(OnShopClicked);
        }

        public void Show(EntityId entityId)
        {
            // All three buttons are re-enabled on every show, because a potion seller visit hides
            // the next-tip button.
            base.Show();
            _nextTipButton.gameObject.SetActive(true);
            _closeButton.gameObject.SetActive(true);
            _shopButton.gameObject.SetActive(true);
            switch (entityId)
            {
                case EntityId.Guide:
                    _tipText.text = Main.Instance.LocalizationController.GetTip();
                    break;
                case EntityId.PotionSeller:
                    // Compares against the text left on the label by the last show, so successive
                    // potion seller visits flip between the two lines. Any other text, such as a
                    // guide tip, starts again at the first line.
                    if (_tipText.text == Main.Instance.LocalizationController.GetDescription(UIText.PotionSellerText1))
                    {
                        _tipText.text = Main.Instance.LocalizationController.GetDescription(UIText.PotionSellerText2);
                    }
                    else if (_tipText.text == Main.Instance.LocalizationController.GetDescription(UIText.PotionSellerText2))
                    {
                        _tipText.text = Main.Instance.LocalizationController.GetDescription(UIText.PotionSellerText1);
                    }
                    else
                    {
                        _tipText.text = Main.Instance.LocalizationController.GetDescription(UIText.PotionSellerText1);
                    }

                    _nextTipButton.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Passes false, so NpcEntityId survives while the shop opens.
        /// </summary>
        private void OnShopClicked()
        {
            Hide(false);
            GameUI.Instance.OpenShop();
        }

        public void Hide(bool shopClicked)
        {
            base.Hide();
            if (shopClicked)
            {
                GameUI.Instance.NpcEntityId = EntityId.None;
            }
        }
    }
}
