/* Stands in for the UnityLocalNotification plugin: a component holding its scheduled notifications;
   setting them prints one [notification] line. */
using System;
using System.Linq;
using UnityEngine;

namespace UnityLocalNotification
{
    public class LocalNotificationActivity : MonoBehaviour
    {
        public PushNotification[] Notifications = { new PushNotification() };

        public PushNotification[] GetPushNotificationByCount() { return Notifications; }

        public void SetPushNotificationByCount(PushNotification[] notifications)
        {
            Notifications = notifications;
            Host.Print("[notification] " + string.Join(" | ", notifications.Select(n => n.Title + ": " + n.Message)));
        }
    }

    [Serializable]
    public class PushNotification
    {
        public string Title;
        public string Message;
    }
}
