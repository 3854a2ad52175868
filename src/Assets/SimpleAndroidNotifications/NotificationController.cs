using UnityEngine;
using System;

namespace Assets.SimpleAndroidNotifications
{
/// <summary>
/// Singleton kept across scenes. A second copy destroys itself in Start before scheduling anything.
/// </summary>
public class NotificationController : MonoBehaviour {



	public static  NotificationController instance; 
	
	// Use this for initialization
	void Start () 
	{
		if (instance != null) 
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(this);

		// The four return reminders are cancelled before they are scheduled again, so every launch
		// restarts their countdowns from now. These ids must match the ones in the Send methods.
		NotificationManager.Cancel (333333);
		NotificationManager.Cancel (777777);
		NotificationManager.Cancel (141414);
		NotificationManager.Cancel (303030);


		Send3Days ();
		Send7Days ();
		Send14Days ();
		Send30Days ();
	}

	/// <summary>
	/// The delay of 259200 s is 3 × 86400, which is three days. Id 333333 pairs with the Cancel
	/// call in Start.
	/// </summary>
	public void Send3Days ()
	{
		// Initialize notification parameters with delay in seconds, title, message, vibration, sound and custom large icon
		var notificationParams = new NotificationParams
		{
			Id = 333333,
			Delay = TimeSpan.FromSeconds(259200),
			Title = SmartLocalization.Localisation.instanceLocalisation.GetText("т_3Дня"),
			Message = SmartLocalization.Localisation.instanceLocalisation.GetText("т_3ДняСообщение"),
			Ticker = "Ticker",
			Sound = true,
			Vibrate = true,
			Light = true,
			SmallIcon = NotificationIcon.Bell,
			SmallIconColor = new Color(0, 0.5f, 0),
			LargeIcon = "app_icon"
		};
		
		// Send notification to notification center with given params
		NotificationManager.SendCustom(notificationParams);
	}
	/// <summary>
	/// The delay of 604800 s is 7 × 86400, which is seven days. Id 777777 pairs with the Cancel
	/// call in Start.
	/// </summary>
	public void Send7Days ()
	{
		// Initialize notification parameters with delay in seconds, title, message, vibration, sound and custom large icon
		var notificationParams = new NotificationParams
		{
			Id = 777777,
			Delay = TimeSpan.FromSeconds(604800),
			Title = SmartLocalization.Localisation.instanceLocalisation.GetText("т_7Дней"),
			Message = SmartLocalization.Localisation.instanceLocalisation.GetText("т_7ДнейСообщение"),
			Ticker = "Ticker",
			Sound = true,
			Vibrate = true,
			Light = true,
			SmallIcon = NotificationIcon.Bell,
			SmallIconColor = new Color(0, 0.5f, 0),
			LargeIcon = "app_icon"
		};
		
		// Send notification to notification center with given params
		NotificationManager.SendCustom(notificationParams);
	}
	/// <summary>
	/// The delay of 1209600 s is 14 × 86400, which is fourteen days. Id 141414 pairs with the
	/// Cancel call in Start.
	/// </summary>
	public void Send14Days ()
	{
		// Initialize notification parameters with delay in seconds, title, message, vibration, sound and custom large icon
		var notificationParams = new NotificationParams
		{
			Id = 141414,
			Delay = TimeSpan.FromSeconds(1209600),
			Title = SmartLocalization.Localisation.instanceLocalisation.GetText("т_14Дней"),
			Message = SmartLocalization.Localisation.instanceLocalisation.GetText("т_14ДнейСообщение"),
			Ticker = "Ticker",
			Sound = true,
			Vibrate = true,
			Light = true,
			SmallIcon = NotificationIcon.Bell,
			SmallIconColor = new Color(0, 0.5f, 0),
			LargeIcon = "app_icon"
		};
		
		// Send notification to notification center with given params
		NotificationManager.SendCustom(notificationParams);
	}
	/// <summary>
	/// The delay of 2592000 s is 30 × 86400, which is thirty days. Id 303030 pairs with the Cancel
	/// call in Start.
	/// </summary>
	public void Send30Days ()
	{
		// Initialize notification parameters with delay in seconds, title, message, vibration, sound and custom large icon
		var notificationParams = new NotificationParams
		{
			Id = 303030,
			Delay = TimeSpan.FromSeconds(2592000),
			Title = SmartLocalization.Localisation.instanceLocalisation.GetText("т_30Дней"),
			Message = SmartLocalization.Localisation.instanceLocalisation.GetText("т_30ДнейСоощение"),
			Ticker = "Ticker",
			Sound = true,
			Vibrate = true,
			Light = true,
			SmallIcon = NotificationIcon.Bell,
			SmallIconColor = new Color(0, 0.5f, 0),
			LargeIcon = "app_icon"
		};
		
		// Send notification to notification center with given params
		NotificationManager.SendCustom(notificationParams);
	}
	/// <summary>
	/// _timer is in seconds. No id is given here, so Start does not cancel this reminder.
	/// </summary>
	public void SendcarReady (int _timer)
	{

		string title = SmartLocalization.Localisation.instanceLocalisation.GetText("т_машинаГотова");
		string content = SmartLocalization.Localisation.instanceLocalisation.GetText("т_машинаГотоваЗаправилиПочинили");

		NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(_timer), title, content, new Color(0, 0.6f, 1), NotificationIcon.Bell);
		
	}

	/// <summary>
	/// time is the delay in seconds.
	/// </summary>
	public void ScheduleNormal (string title, string message, int time)
	{
		NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(time), title, message, new Color(0, 0.6f, 1), NotificationIcon.Bell);
	}

	public void CancelAll ()
	{
		NotificationManager.CancelAll ();
	}
}
}
