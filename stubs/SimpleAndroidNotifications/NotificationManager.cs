// Stand-in for the Android local-notification plugin: nothing reaches a phone; a sent notification
// is kept in the public list of scheduled ones until it is cancelled, and printed as one line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell }

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title;
		public string Message;
		public string Ticker;
		public bool Sound;
		public bool Vibrate;
		public bool Light;
		public NotificationIcon SmallIcon;
		public Color SmallIconColor;
		public string LargeIcon;
	}

	public static class NotificationManager
	{
		public static List<NotificationParams> Scheduled = new List<NotificationParams>();

		static int lastId;

		public static void SendCustom(NotificationParams notificationParams)
		{
			Cancel(notificationParams.Id);
			Scheduled.Add(notificationParams);
			Debug.Log("Notification: in " + notificationParams.Delay + " " + notificationParams.Title + ": " + notificationParams.Message);
		}

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
		{
			NotificationParams p = new NotificationParams
			{
				Id = ++lastId,
				Delay = delay,
				Title = title,
				Message = message,
				SmallIcon = smallIcon,
				SmallIconColor = smallIconColor
			};
			SendCustom(p);
			return p.Id;
		}

		public static void Cancel(int id)
		{
			Scheduled.RemoveAll(p => p.Id == id);
		}

		public static void CancelAll()
		{
			Scheduled.Clear();
		}
	}
}
