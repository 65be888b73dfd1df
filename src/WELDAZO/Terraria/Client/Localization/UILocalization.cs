/*
 * Holds the interface texts as a Unity asset: an array of key and description rows plus sheet and
 * worksheet names. The same layout as the tips table, kept as a separate asset type.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Localization {

	[Serializable]
	public class UILocalization : ScriptableObject {

		#region InspectorPublic
		[SerializeField]
		public UILocalizationData[] DataArray;

		[SerializeField]
		public string SheetName = String.Empty;

		[SerializeField]
		public string WorksheetName = String.Empty;
		#endregion

		#region Unity

		/// <summary>
		/// Replaces a missing array with an empty one on load, so code reading DataArray never
		/// meets null.
		/// </summary>
		private void OnEnable() {
			if (DataArray == null)
				DataArray = new UILocalizationData[0];
		}

		#endregion
	}

	[Serializable]
	public class UILocalizationData {

		#region InspectorPrivate

		[SerializeField]
		private string _key;

		[SerializeField]
		private string _description;

		#endregion

		#region Properties

		public string Key {
			get { return _key; }
			set { _key = value; }
		}

		public string Description {
			get { return _description; }
			set { _description = value; }
		}
		#endregion
	}
}
