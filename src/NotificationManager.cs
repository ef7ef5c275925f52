/*
 * Schedules local device notifications through the native plugin's notification service.
 * CreateNotification builds a notification with fixed iOS and Android properties and a fire date
 * relative to the current time. SetNotification and ScheduleLocalNotification then hand that
 * notification to the service. ScheduleLocalNotification first clears all pending local
 * notifications, so repeated calls leave at most the two reminders it schedules.
 */
using UnityEngine;

public class NotificationManager : DH_Singleton<NotificationManager>
{
	/// <summary>
	/// Delay in seconds: 6 × 3600.
	/// </summary>
	public const int HOUR_6 = 21600;
	/// <summary>
	/// Delay in seconds: 12 × 3600.
	/// </summary>
	public const int HOUR_12 = 43200;

	public void Init_Notification ()
	{
	}

	public void SetNotification (string ticker, string title, string body, int second)
	{
		// Only the Android content title is replaced after creation; the iOS properties keep the
		// shared alert action.
		VoxelBusters.NativePlugins.CrossPlatformNotification notification = CreateNotification (body, second, VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE);
		notification.AndroidProperties.ContentTitle = title;
		NPBinding.NotificationService.ScheduleLocalNotification (notification);
	}

	public void CancelAllNotification ()
	{
	}

	public void CancelAllLocalNotification ()
	{
		NPBinding.NotificationService.CancelAllLocalNotification ();
	}

	public void ScheduleLocalNotification ()
	{
		// When the player has push turned off, nothing is cancelled and nothing is scheduled.
		if (!PlayerPrefsManager.IsOnServerPush ()) {
			return;
		}

		CancelAllLocalNotification ();

		// A reminder is kept only if it would fire strictly between 10 and 21 o'clock local time,
		// so hours 11 through 20. For example, a call at 03:30 gives 09:30 for the 6-hour reminder
		// (hour 9, dropped) and 15:30 for the 12-hour reminder (scheduled).
		System.DateTime fireDate = System.DateTime.Now.AddSeconds (HOUR_6);
		if (10 < fireDate.Hour && fireDate.Hour < 21) {
			VoxelBusters.NativePlugins.CrossPlatformNotification notification = CreateNotification (
				                                                                   LangPack.Get ("LocalNotificationHour6"), HOUR_6, 
				                                                                   VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE);
			NPBinding.NotificationService.ScheduleLocalNotification (notification);
		}

		fireDate = System.DateTime.Now.AddSeconds (HOUR_12);
		if (10 < fireDate.Hour && fireDate.Hour < 21) {
			VoxelBusters.NativePlugins.CrossPlatformNotification notification2 = CreateNotification (
				                                                                    LangPack.Get ("LocalNotificationHour12"), HOUR_12,
				                                                                    VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE);
			NPBinding.NotificationService.ScheduleLocalNotification (notification2);
		}
	}

	/// <summary>
	/// The fire date is DateTime.Now plus _fireAfterSec, read when the notification is built, so it
	/// should be scheduled right after creation.
	/// </summary>
	public VoxelBusters.NativePlugins.CrossPlatformNotification CreateNotification (
		string content, long _fireAfterSec, VoxelBusters.NativePlugins.eNotificationRepeatInterval _repeatInterval)
	{
		VoxelBusters.NativePlugins.CrossPlatformNotification.iOSSpecificProperties _iosSpecificProperties = 
			new VoxelBusters.NativePlugins.CrossPlatformNotification.iOSSpecificProperties ();
		_iosSpecificProperties.HasAction = true;
		_iosSpecificProperties.AlertAction = "Merge Racer";

		VoxelBusters.NativePlugins.CrossPlatformNotification.AndroidSpecificProperties _androidSpecificProperties = 
			new VoxelBusters.NativePlugins.CrossPlatformNotification.AndroidSpecificProperties ();
		_androidSpecificProperties.ContentTitle = "MergeRacer";
		_androidSpecificProperties.TickerText = "MergeRacer";

		return new VoxelBusters.NativePlugins.CrossPlatformNotification () {
			AlertBody = content, 
			FireDate = System.DateTime.Now.AddSeconds (_fireAfterSec), 
			RepeatInterval = _repeatInterval, 
			iOSProperties = _iosSpecificProperties, 
			AndroidProperties = _androidSpecificProperties,
		};
	}
}
