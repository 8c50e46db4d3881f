using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu panel. ShowDelay shows it after a delay of real time, so menus open while the game is
/// paused. Showing sends OnShow to its children, and the panel may name a receiver with a message
/// for its show and one for its hide.
/// </summary>
public class UIPanelController : MonoBehaviour
{
    public List<UIWidget> widgets = new List<UIWidget>();
    public GameObject eventReceiver;
    public string showMessage;
    public string hideMessage;
    bool showed;
    float delay = -1;
    Action onShown;

    public void ShowDelay(float delay, Action onShown = null)
    {
        this.delay = delay;
        this.onShown = onShown;
    }

    public void Hide()
    {
        delay = -1;
        if (showed)
        {
            showed = false;
            Notify(hideMessage);
        }
    }

    public bool IsShowed()
    {
        return showed;
    }

    void Update()
    {
        if (delay < 0)
        {
            return;
        }
        delay -= RealTime.deltaTime;
        if (delay < 0)
        {
            showed = true;
            gameObject.BroadcastMessage("OnShow");
            Notify(showMessage);
            onShown?.Invoke();
        }
    }

    void Notify(string message)
    {
        if (eventReceiver && message != null)
        {
            eventReceiver.SendMessage(message);
        }
    }
}
