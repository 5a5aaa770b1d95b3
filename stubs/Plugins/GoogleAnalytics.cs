// Stand-in for the Google Analytics plugin, which can't run here (nothing is sent anywhere): each
// event is kept in a public list and logged.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics {
	public static List<string> events = new List<string>();

	public static void LogEvent(string message) {
		events.Add(message);
		Debug.Log("GoogleAnalytics: " + message);
	}

	// Errors go in the same list, marked "Error: ".
	public static void LogError(string message, bool fatal) {
		events.Add("Error: " + message);
		Debug.Log("GoogleAnalytics: error " + message + (fatal ? " (fatal)" : ""));
	}
}
