/*
 * Each AddNotification call stamps a fire time of local now plus the given seconds and picks the
 * text by type in GetText. It then appends the entry after removing every entry with the same type
 * and name, so each call leaves exactly one entry for that pair. Instance only logs an error when
 * no manager has woken, and it still returns null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Schedules the device's local notices ("your crop is ready"). The device's notification service
/// is not here: each notice is kept in scheduledNotifications (when it fires, and its text) and
/// logged. A new notice of the same type and name replaces the earlier one.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	public enum TimeNotificationTypes {
		AnimalBrush,
		AnimalCollect,
		BugResearch,
		BuildingComplete,
		ChestCollect,
		DailyChestCollect,
		CropCollect,
		MetalDetectorReady,
		ProduceCollect,
	};

	public class ScheduledNotification
	{
		public TimeNotificationTypes type;
		public string name;
		public DateTime fireTime;
		public string text;
	}

	public static NotificationManager managerInstance;
	public List<ScheduledNotification> scheduledNotifications = new List<ScheduledNotification>();

	public static NotificationManager Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned NotificationManager");
		}
		return managerInstance;
	}

	void Awake() {
		managerInstance = this;
	}

	public void AddNotification(TimeNotificationTypes type, double seconds, string name) {
		AddNotification(type, seconds, name, string.Empty);
	}

	public void AddNotification(TimeNotificationTypes type, double seconds, string name, string extra) {
		ScheduledNotification notification = new ScheduledNotification();
		notification.type = type;
		notification.name = name;
		notification.fireTime = DateTime.Now.AddSeconds(seconds);
		notification.text = GetText(type, name, extra);

		// Removing before adding replaces an earlier notice: scheduling CropCollect for "Wheat" at
		// 60 s and then at 30 s leaves one entry, due 30 s after the second call.
		scheduledNotifications.RemoveAll(n => n.type == type && n.name == name);
		scheduledNotifications.Add(notification);
		Debug.Log("Notification at " + notification.fireTime.ToString("u") + ": " + notification.text);
	}

	string GetText(TimeNotificationTypes type, string name, string extra) {
		// ChestCollect and DailyChestCollect share one text, and MetalDetectorReady ignores the
		// name. ProduceCollect, the one type without a case of its own, falls to the default.
		switch(type){
		case TimeNotificationTypes.AnimalBrush:
			return name + " has eaten and needs brushing!";
		case TimeNotificationTypes.AnimalCollect:
			return name + " is ready to collect!";
		case TimeNotificationTypes.BugResearch:
			return "The " + name + " research is finished!";
		case TimeNotificationTypes.BuildingComplete:
			return "Your " + name + " is built!";
		case TimeNotificationTypes.ChestCollect:
		case TimeNotificationTypes.DailyChestCollect:
			return "Your " + name + " is ready to open!";
		case TimeNotificationTypes.CropCollect:
			return "Your " + name + " is ready to harvest!";
		case TimeNotificationTypes.MetalDetectorReady:
			return "The metal detector is ready!";
		default:
			return "Your " + name + " is ready to collect!";
		}
	}
}
