/*
 * Shows one window at a time. Any code calls the static SendEvent with a key, and every live
 * WindowManager hides all its windows and activates the one with that Key. Managers subscribe in
 * Start and unsubscribe in OnDestroy, so keys sent before Start reach no manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WindowManager : MonoBehaviour
{

    [Serializable]
    public class Window
    {

        public String Key;
        public GameObject Container;

    }

    public List<Window> Windows = new List<Window>();

    public delegate void WindowEvent(String key);
    /// <summary>
    /// Static, so one SendEvent reaches every subscribed manager.
    /// </summary>
    private static event WindowEvent WindowEvents;

    void Start()
    {
        WindowEvents += HandleWindowEvent;
    }

    void OnDestroy()
    {
        WindowEvents -= HandleWindowEvent;
    }

    void HandleWindowEvent(String key)
    {

        foreach (Window w in Windows)
        {
            w.Container.gameObject.SetActive(false);
        }

        // An unknown key leaves every window hidden.
        Window window = Windows.Find(w => w.Key == key);
        if (window != null)
        {
            window.Container.SetActive(true);
        }

    }

    public static void SendEvent(String key)
    {

        if (WindowEvents != null)
        {
            WindowEvents(key);
        }

    }

}
