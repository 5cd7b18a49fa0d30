/*
 * Accumulates time-in-state analytics and sends them through Metrics. Update adds each frame's
 * deltaTime to the counter for the current state and to the total. StartTour and StartModelViewer
 * count a room exit and send the leave-room object before switching state, StartRoom resets the
 * room timer, and the global totals are sent when the application quits.
 */
using SharedCode;

using UnityEngine;

public class EventManager : MonoBehaviour
{
    #region Members

    private Metrics.GlobalEventObject globalEventObject;

    private EventState currentEventState;

    private Metrics.LeaveRoomEventObject leaveRoomEventObject;


    #endregion

    #region Private Functions

    private void Start()
    {
        currentEventState = EventState.Room;
        globalEventObject = new Metrics.GlobalEventObject();
        leaveRoomEventObject = new Metrics.LeaveRoomEventObject();
    }

    private void Update()
    {
        switch(currentEventState)
        {
            case EventState.Room:
                // At 60 fps each frame adds about 0.0167 s here, to timeSpentRoom and to
                // totalTimeSpent.
                leaveRoomEventObject.timeInRoom += Time.deltaTime;
                globalEventObject.timeSpentRoom += Time.deltaTime;
                break;
            case EventState.Tour:
                globalEventObject.timeSpentTours += Time.deltaTime;
                break;
            case EventState.Model:
                globalEventObject.timeSpentModels += Time.deltaTime;
                break;
        }
        globalEventObject.totalTimeSpent += Time.deltaTime;
    }

    public void StartTour()
    {
        leaveRoomEventObject.numTimesLeftRoom++;
        Metrics.SendCustomEvent(leaveRoomEventObject, false);
        currentEventState = EventState.Tour;
    }

    public void StartModelViewer()
    {

        leaveRoomEventObject.numTimesLeftRoom++;
        Metrics.SendCustomEvent(leaveRoomEventObject, false);
        currentEventState = EventState.Model;
    }

    public void StartRoom()
    {
        // Only the room timer resets; numTimesLeftRoom keeps counting across visits, so the second
        // exit sends a count of 2.
        leaveRoomEventObject.timeInRoom = 0f;
        currentEventState = EventState.Room;
    }

    private void OnApplicationQuit()
    {
        Metrics.SendCustomEvent(globalEventObject, false);
    }

    #endregion

    public enum EventState
    {
        Room,
        Tour,
        Model
    }
}
