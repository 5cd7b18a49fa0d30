/*
 * Turns an event object into a Unity Analytics custom event. The event's name comes from the
 * object's type name, and each public instance field becomes one name/value entry. The three
 * nested classes give the field sets for experience, overall-time and leave-room events. A caller
 * fills one of them and passes it to SendCustomEvent.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;

namespace SharedCode
{
    /// <summary>
    /// Sends usage events through Unity Analytics; each event object's public fields are its
    /// values.
    /// </summary>
    public static class Metrics
    {
        #region Event Objects

        public class ExperienceEventObject
        {
            public string experienceName;
            public string experienceType;
            public float experienceDuration;
            public int experienceInfoSelected;
        }

        public class GlobalEventObject
        {
            public float timeSpentRoom;
            public float timeSpentTours;
            public float timeSpentModels;
            public float totalTimeSpent;
        }

        public class LeaveRoomEventObject
        {
            public float timeInRoom;
            public int numTimesLeftRoom;
        }

        #endregion

        /// <summary>
        /// The event is named after the object's kind: an ExperienceEventObject is sent as
        /// "Experience".
        /// </summary>
        public static void SendCustomEvent(object eventObject, bool isLogging)
        {
            // Replace removes every occurrence of "EventObject", so "LeaveRoomEventObject" is sent
            // as "LeaveRoom"; a type name without that text is sent unchanged.
            string eventName = eventObject.GetType().Name.Replace("EventObject", "");
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            // Only public instance fields are read; properties and static fields are left out of
            // the event data.
            foreach (FieldInfo field in eventObject.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                eventData[field.Name] = field.GetValue(eventObject);
            }

            Analytics.CustomEvent(eventName, eventData);

            if (isLogging)
            {
                // The log line does not check the result returned by Analytics.CustomEvent.
                Debug.Log("Metrics: " + eventName + " sent");
            }
        }
    }
}
