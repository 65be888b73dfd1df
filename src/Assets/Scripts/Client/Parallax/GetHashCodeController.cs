/*
 * Logs this component's hash code from its Inspector context menu.
 */
using UnityEngine;

namespace Assets.Scripts.Client.Parallax {
	public class GetHashCodeController : MonoBehaviour {
		[ContextMenu("GetHashCode")]
		private void PrintHash() {
			Debug.Log("hash: "+GetHashCode());
		}
	}
}
