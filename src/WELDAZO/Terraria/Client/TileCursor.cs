/*
 * Tile highlight that shows by moving to an integer tile position and activating its GameObject,
 * and hides by deactivating it; SetActive is called only when the state changes.
 */
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client
{
	public class TileCursor : MonoBehaviour
	{
		public bool Enabled
		{
			get
			{
				return gameObject.activeSelf;
			}
			set
			{
				if (gameObject.activeSelf != value)
				{
					gameObject.SetActive(value);
				}
			}
		}

		public void Show(Vector2i worldPos, TileData tileData)
		{
			transform.position = new Vector3(worldPos.x, worldPos.y, 0);
			Enabled = true;
		}


		public void Hide()
		{
			Enabled = false;
		}
	}
}
