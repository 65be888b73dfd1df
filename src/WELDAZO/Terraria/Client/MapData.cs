/*
 * Holds one minimap entry: a tile position, a draw flag, and a point type that stays None unless
 * the second constructor sets it.
 */
using Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client
{
	public class MapData
	{
		public MiniMapPointType PointType = MiniMapPointType.None;
		public Vector2i Position;
		public bool NeedToDraw;

		public MapData(Vector2i position, bool needToDraw)
		{
			this.Position = position;
			this.NeedToDraw = needToDraw;
		}

		public MapData(MiniMapPointType pointType, Vector2i position, bool needToDraw)
		{
			this.PointType = pointType;
			this.Position = position;
			this.NeedToDraw = needToDraw;
		}

		/// <summary>
		/// Static, so one value is shared by every instance.
		/// </summary>
		public static int Size = 10;
	}
}
