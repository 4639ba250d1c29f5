// Stand-in for the Prime31 Etcetera plugin: a native alert is logged and kept until the start
// program answers it with one of its buttons, which raises alertButtonClickedEvent.
using System;
using UnityEngine;

namespace Prime31
{
    public class EtceteraAndroid
    {
        public static string[] shownAlertButtons { get; private set; } = new string[0];

        public static void showAlert(string title, string message, string positiveButton, string negativeButton = "")
        {
            Debug.Log("Native alert: " + title + ": " + message + " [" + positiveButton + "] [" + negativeButton + "]");
            shownAlertButtons = string.IsNullOrEmpty(negativeButton) ? new[] { positiveButton } : new[] { positiveButton, negativeButton };
        }

        /// <summary>Answers the shown alert; false when no shown alert has that button.</summary>
        public static bool Answer(string button)
        {
            foreach (string b in shownAlertButtons)
            {
                if (!string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
                    continue;
                shownAlertButtons = new string[0];
                EtceteraAndroidManager.RaiseAlertButtonClicked(b);
                return true;
            }
            return false;
        }

        internal static void Reset()
        {
            shownAlertButtons = new string[0];
            EtceteraAndroidManager.Reset();
        }
    }

    public class EtceteraAndroidManager
    {
        public static event Action<string> alertButtonClickedEvent;

        internal static void RaiseAlertButtonClicked(string button)
        {
            if (alertButtonClickedEvent != null)
                alertButtonClickedEvent(button);
        }

        internal static void Reset()
        {
            alertButtonClickedEvent = null;
        }
    }
}
