/*
 * Wraps Android calls through Unity's Java bridge: showing a short toast message and opening a
 * date picker. Both fetch the current activity and post their work to its UI thread. The chosen
 * date is kept in a static DateTime that seeds the next picker.
 */
using System;
using UnityEngine;

public class NativeTools : MonoBehaviour {
    static DateTime selectedDate = DateTime.Now;

    void Start() {

    }
	
	// Update is called once per frame
	void Update () {

    }

    public static void doToast(string inString) {
        // In the Windows or macOS editor the message is only logged, since the Android classes
        // below are not reachable there.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
            Debug.Log("Skipping Toast: " + inString);
            return;
        }

        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass toastie = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject stringie = new AndroidJavaObject("java.lang.String", inString);

        // The toast is built inside a runnable because Android views must be created on the UI
        // thread; duration 0 is the short toast length.
        var runnable = new AndroidJavaRunnable (() => {
			AndroidJavaObject toast = toastie.CallStatic<AndroidJavaObject>("makeText", activity, stringie, 0);
			toast.Call("show");
		});
		activity.Call("runOnUiThread", runnable);
    }

    public static void getDate() {
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

        var runnable = new AndroidJavaRunnable(() => {
            // Android months count from zero, so March (3) is passed as 2, and the callback adds 1
            // back when storing the pick.
            AndroidJavaObject date = new AndroidJavaObject("android.app.DatePickerDialog", activity, new DateCallback(), selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
            date.Call("show");
        });
        activity.Call("runOnUiThread", runnable);
    }

    private class DateCallback : AndroidJavaProxy {
        public DateCallback() : base("android.app.DatePickerDialog$OnDateSetListener") { }

        void onDateSet(AndroidJavaObject view, int year, int monthOfYear, int dayOfMonth) {
            selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }
    }
}
