/*
 * A quit button: a click, when MayClick allows it, opens a confirmation window where accept quits
 * the application and cancel hides it. KickUserOut shows the same window with a given text and no
 * cancel button, so closing it also quits. On quitting, options are saved and any stat system is
 * shut down.
 */
using System;

using UnityEngine;

public class QuitGameScript : MenuClickableBase
{
    public ConfirmationWindowScript confirmWindow;
    bool _applicationQuitting = false;

    private readonly DateTime _startDate;
    private readonly TimeSpan _maxDuration;
    private readonly string _expirationText;

    public void OnApplicationQuit()
    {
        OptionsManager.Save();
        if (StatsHost.hasStatSystem)
        {
            StatsHost.getStatSystem.ShutDown();
        }
    }

    public void Start()
    {
    }

    public void KickUserOut(string text)
    {
        // Both callbacks are AcceptPressed, so any way of closing the window quits.
        confirmWindow.Show(AcceptPressed, AcceptPressed);
        confirmWindow.textString = text;
        confirmWindow.cancel.gameObject.SetActiveRecursively(false);
        confirmWindow.name = "@"+confirmWindow.name;
    }

    public void OnMouseDown()
    {
        if (!MayClick()) return;

        confirmWindow.Show(AcceptPressed, CancelPressed);
    }

    public virtual void AcceptPressed()
    {
        _applicationQuitting = true;
        confirmWindow.Hide();
        Debug.Log("Application shutting down..");
        Application.Quit();
    }

    public virtual void CancelPressed()
    {
        confirmWindow.Hide();
    }
}
