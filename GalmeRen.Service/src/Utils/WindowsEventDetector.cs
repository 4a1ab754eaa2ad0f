/*
 * Forwards the OS power-mode-change and session-ending notifications through its own events, as a
 * WPF Application subclass. It also offers a way to shut that application down from any thread.
 */
using System;
using System.CodeDom;
using System.Threading;
using Microsoft.Win32;

namespace GalmeRen.Service.Utils;

/// <summary>
/// Windows識別用
/// </summary>
public class WindowsEventDetector : System.Windows.Application,IDisposable 
{

public event PowerModeChangedEventHandler? OnPowerModeChanged;
public event SessionEndingEventHandler? OnSessionEnding;


    /// <summary>
    /// Subscribes to static system events, which keep this instance referenced until Dispose
    /// unsubscribes.
    /// </summary>
    public WindowsEventDetector()
    {
        SystemEvents.PowerModeChanged += _OnPowerModeChanged;
        SystemEvents.SessionEnding += _OnSessionEnding;
    }
    public void Dispose()
    {
        SystemEvents.PowerModeChanged -= _OnPowerModeChanged;
        SystemEvents.SessionEnding -= _OnSessionEnding;
    }

    private void _OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        // イベントが発生したら呼び出す
        this.OnPowerModeChanged?.Invoke(sender, e);
    }
    
    private void _OnSessionEnding(object sender, SessionEndingEventArgs e)
    {
        // イベントが発生したら呼び出す
        this.OnSessionEnding?.Invoke(sender, e);
    }
    
    /// <summary>
    /// Shutdown is queued on the application's dispatcher from a new thread, so the caller does not
    /// block on it.
    /// </summary>
    public void Close()
    {
        ThreadStart start = new ThreadStart(delegate()
        {
            this.Dispatcher.BeginInvoke(new Action(delegate()
            {
                Current.Shutdown();
                
            }));
        });
        var thread = new Thread(start);
        thread.Start();
    }

}
