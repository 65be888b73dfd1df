/*
 * Wraps an Android notification plugin to schedule and cancel a local reminder about a new quest.
 * The first instance created in the process also clears notifications already on display.
 */
using System;
using Assets.SimpleAndroidNotifications;
using JetBrains.Annotations;
using UnityEngine;

namespace WELDAZO.Terraria{

	#region usings

	using WELDAZO.Terraria.ServiceLocator;

	#endregion

	[UsedImplicitly]
	public class NotificationManager {

		/// <summary>
		/// Static, so only the first construction in a process cancels displayed notifications.
		/// </summary>
		private static bool _initialized = false;

		public NotificationManager() {
			if(_initialized)
				return;

			_initialized = true;
			Assets.SimpleAndroidNotifications.NotificationManager.CancelAllDisplayed();
		}

		/// <summary>
		/// ticksToFire is an absolute UTC time in ticks; the delay is its difference from now, and
		/// the text is the localized new-quest message.
		/// </summary>
		public void ScheduleNotification(long ticksToFire) {
			Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(
				new TimeSpan(ticksToFire - DateTime.UtcNow.Ticks), 
				Main.Instance.LocalizationController.GetDescription(global::Terraria.Enums.UIText.ReceivedNewQuest),
				string.Empty, 
				Color.white, 
				NotificationIcon.Bell,
				false);
		}

		/// <summary>
		/// Cancels scheduled notifications, unlike the constructor, which clears displayed ones.
		/// </summary>
		public void ResetScheduledNotifications() {
			Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
		}
	}
}
