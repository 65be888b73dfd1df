/*
 * Places the clouds of one sky segment, either copying positions from an earlier cloud set or
 * scattering them at random so their sprites do not overlap, and fades their sprites.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.Parallax {
	public class CloudsController : MonoBehaviour {

		#region inspector

		[SerializeField] private List<Transform> _clouds;
		#endregion

		#region private
		/// <summary>
		/// Filled from _clouds in UpdateCloudsPositions and indexed in step with it, so Check and
		/// SetAlpha only work after that call.
		/// </summary>
		private List<SpriteRenderer> _sprites = new List<SpriteRenderer>();

		private const float LIMIT = 10.5f;
		private const int TRY_NUMBER = 20;
		#endregion

		#region Properties
		public int CloudsCount { get { return _clouds.Count; } }
		public List<Vector3> CloudsPositions { get { return _clouds.Select(c => c.localPosition).ToList(); } }
		#endregion

		public void UpdateCloudsPositions(List<Vector3> positions) {
			_sprites.AddRange(_clouds.Select(c => c.GetComponent<SpriteRenderer>()));
			for (var i = 0; i < _clouds.Count; i++) {
				// A null list, or one shorter than the cloud list, sends the remaining clouds to
				// random placement.
				if (positions?.Count > i) {
					_clouds[i].localPosition = positions[i];
				} else {
					var tryCount = 0;
					// Up to 19 random spots inside a 21 by 21 square are tried; on the 20th pass
					// the cloud is destroyed and removed from both lists. i is decremented so the
					// cloud that moved into index i is placed next.
					do {
						tryCount++;
						if (tryCount == TRY_NUMBER) {
							Destroy(_clouds[i].gameObject);
							_sprites.RemoveAt(i);
							_clouds.RemoveAt(i);
							i--;
							break;
						}

						_clouds[i].localPosition = new Vector3(RandomManager.NextFloat(-LIMIT, LIMIT), RandomManager.NextFloat(-LIMIT, LIMIT), 0f);
					} while (!Check(i));
				}
			}
		}

		/// <summary>
		/// Only compares with clouds of lower index, which are already placed, so each new cloud
		/// avoids every earlier one.
		/// </summary>
		private bool Check(int index) {
			for (var i = 0; i < index; i++) {
				if (_sprites[i].bounds.Intersects(_sprites[index].bounds)) {
					return false;
				}
			}

			return true;
		}

		public void SetAlpha(float alpha)
		{
			for (var i = 0; i < _sprites.Count; i++)
			{
				// Destroyed sprites compare equal to null in Unity and are skipped.
				if (_sprites[i] == null)
				{
					continue;
				}
				
				var color = _sprites[i].color;
				color.a = alpha;
				_sprites[i].color = color;
			}
		}
	}
}
