/*
 * Holds a list of world names as a Unity asset, one name per row, together with sheet and
 * worksheet names. Unlike the other tables, rows have no key.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Localization {

	[Serializable]
	public class WorldNamesLocalization : ScriptableObject {

		#region InspectorPublic
		[SerializeField]
		public WorldNamesLocalizationData[] DataArray;

		[SerializeField]
		public string SheetName = String.Empty;

		[SerializeField]
		public string WorksheetName = String.Empty;
		#endregion

		#region Unity

		/// <summary>
		/// Ensures DataArray is an empty array rather than null once the asset is loaded.
		/// </summary>
		private void OnEnable() {
			if (DataArray == null)
				DataArray = new WorldNamesLocalizationData[0];
		}

		#endregion
	}

	[Serializable]
	public class WorldNamesLocalizationData {

		#region InspectorPrivate

		[SerializeField]
		private string _name;
		#endregion

		#region Properties

		public string Name {
			get { return _name; }
			set { _name = value; }
		}
		#endregion
	}
}
