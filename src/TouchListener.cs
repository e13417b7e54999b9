/*
 * Turns touch input, or left-button mouse input when no touch is present, into down, move and up
 * events sent through a NotifyCenter. Each touch passed to Listen yields one event according to
 * its phase. Positions are passed on in screen coordinates, unchanged.
 */
using UnityEngine;

public class TouchListener {

    private NotifyCenter notifyCenter;

    public TouchListener(NotifyCenter _notifyCenter)
    {
        notifyCenter = _notifyCenter;
    }

    public void Listen(Touch[] _touches)
    {
        ListenTouches(_touches);
        // On a phone the engine also turns touches into mouse clicks, so the mouse is read only
        // when there are no touches.
        if (_touches.Length == 0)
            ListenMouse();
    }

    private void ListenTouches(Touch[] _touches)
    {
        foreach (Touch item in _touches)
        {
            // Stationary is reported as a move, so a finger held still sends ON_TOUCH_MOVE on
            // every call; Canceled is reported as up, the same as Ended, so listeners still
            // receive a release.
            switch (item.phase)
            {                
                case TouchPhase.Began: TouchBegan(item); break;
                case TouchPhase.Moved: TouchMoved(item); break;
                case TouchPhase.Stationary: TouchMoved(item); break;
                case TouchPhase.Canceled: TouchEnd(item); break;
                case TouchPhase.Ended: TouchEnd(item); break;
            }
        }
    }

    private void ListenMouse()
    {
        // The mouse gives only down and up events, on the frames when the left button changes, and
        // no move event; Input.mousePosition is cast to Vector2, which drops z.
        if (Input.GetMouseButtonDown(0))
        {            
            notifyCenter.SendEvent(NotifyCenter.ON_TOUCH_DOWN, (Vector2)Input.mousePosition);
        }
        if (Input.GetMouseButtonUp(0))
        {
            notifyCenter.SendEvent(NotifyCenter.ON_TOUCH_UP, (Vector2)Input.mousePosition);
        }
    }

    private void TouchBegan(Touch _t)
    {
        notifyCenter.SendEvent(NotifyCenter.ON_TOUCH_DOWN, _t.position);
    }

    private void TouchMoved(Touch _t)
    {
        notifyCenter.SendEvent(NotifyCenter.ON_TOUCH_MOVE, _t.position);
    }

    private void TouchEnd(Touch _t)
    {
        notifyCenter.SendEvent(NotifyCenter.ON_TOUCH_UP, _t.position);
    }

    
}
