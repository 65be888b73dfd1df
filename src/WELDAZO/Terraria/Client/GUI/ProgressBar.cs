/*
 * Draws progress either by widening a tiled image to a share of a fixed width or by setting a
 * filled image's fill amount. Init stores the mode and the full width that SetProgress and
 * ResetBar use.
 */
namespace WELDAZO.Terraria.Client.GUI
{
	using global::Terraria.Enums;
	using UnityEngine;
	using UnityEngine.UI;

	public class ProgressBar : MonoBehaviour
	{
		[SerializeField] private Image 	_progress;
		[SerializeField] private Text 	_text;

		private ProgressBarType _progressBarType;

		private int _size;

		public void Init(ProgressBarType progressBarType, int size)
		{
			this._progressBarType = progressBarType;
			this._size = size;
		}

		public void UpdateText(string text)
		{
			this._text.text = text;
		}
		
		public void SetProgress(float current, float total)
		{
			// Current is clamped into 0..total; in tiled mode, 30 of 120 with size 200 gives a
			// width of 30 * 200 / 120 = 50.
			current = Mathf.Clamp(current, 0f, total);

			switch (this._progressBarType)
			{
				case ProgressBarType.Tiled:
				{
					this._progress.rectTransform.sizeDelta = new Vector2(current * this._size / total, this._progress.rectTransform.sizeDelta.y);
					break;
				}

				case ProgressBarType.Filled:
				{
					this._progress.fillAmount = current * 1f / total;
					break;
				}
			}
		}

		public void ResetBar()
		{
			switch (this._progressBarType)
			{
				case ProgressBarType.Filled:
				{
					this._progress.fillAmount = 0;
					break;
				}

				case ProgressBarType.Tiled:
				{
					this._progress.rectTransform.sizeDelta = new Vector2(0, this._progress.rectTransform.sizeDelta.y);
					break;
				}
			}
		}
	}
}
