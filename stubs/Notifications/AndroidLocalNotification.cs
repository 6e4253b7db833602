// Stands in for the Android local notification plugin (AndroidLocalNotification): records and prints each notification it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidLocalNotification
{
	public enum NotificationExecuteMode { Inexact }

	public class Notification { public int Id; public long DelaySeconds; public string Title, Message; }

	// Every notification sent, oldest first (a later one with the same id replaces the earlier one on a device).
	public static readonly List<Notification> Sent = new List<Notification>();

	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
		Sent.Add(new Notification { Id = id, DelaySeconds = delay, Title = title, Message = message });
		Console.WriteLine("Notification " + id + " in " + delay + " s: " + title + ": " + message);
	}
}
