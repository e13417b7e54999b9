/*
 * Sends one named event with one value to a fixed set of GameObjects, each of which receives it
 * through Unity's SendMessage.
 */
using UnityEngine;

public class NotifyCenter
{
    public static string ON_TOUCH_DOWN = "OnTouchDown";
    public static string ON_TOUCH_MOVE = "OnTouchMove";
    public static string ON_TOUCH_UP = "OnTouchUp";

    private GameObject[] listeners;

    public NotifyCenter(GameObject[] _listeners)
    {
        listeners = _listeners;      
    }

    public void SendEvent(string _event, object _value)
    {
        foreach (GameObject item in listeners)
        {
            // A listener with no method of that name is skipped without error.
            item.SendMessage(_event,_value,SendMessageOptions.DontRequireReceiver);
        }
    }
}
