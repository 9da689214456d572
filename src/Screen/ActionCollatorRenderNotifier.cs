/*
 * Keeps a static list of action collators and, while it is non-empty, flushes each collator's
 * pending data changes from two sources: every new WPF render frame and a one-second timer at
 * SystemIdle priority on the UI dispatcher. Register and Unregister change the list under its
 * lock. Only the first registration and the last removal queue work through the host, which hooks
 * or unhooks CompositionTarget.Rendering and creates or drops the timer. After each render-driven
 * flush, the timer's interval is reassigned to reset it, so the timer mainly covers periods when
 * frames stop arriving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using System.Windows.Media;

namespace NationalInstruments.Hmi.Core.Screen
{
  /// <summary>
  /// Provides backup PushPendingChanges in the case where NotifyPendingDataChanges events time out due to
  /// dispatcher queue congestion.
  /// </summary>
  public static class ActionCollatorRenderNotifier
  {
    /// <summary>
    /// Used both as the timer period and as the value written back by ResetTimer.
    /// </summary>
    private static readonly TimeSpan _timerInterval = TimeSpan.FromSeconds(1);
    /// <summary>
    /// One delegate instance, used for both adding to and removing from
    /// CompositionTarget.Rendering.
    /// </summary>
    private static readonly EventHandler _callback = RenderingCallback;
    /// <summary>
    /// Also serves as the lock object. Add does not check for duplicates, and Remove drops a single
    /// occurrence.
    /// </summary>
    private static readonly List<IActionCollator> _collators = new List<IActionCollator>();
    private static PlatformDispatcherTimer _timer = null;
    /// <summary>
    /// Newest RenderingTime handled so far. Because it starts at zero, the first frame with a
    /// positive time always passes the check.
    /// </summary>
    private static TimeSpan _lastRenderingTime = TimeSpan.FromTicks(0);
    public static void Register(ICompositionHost host, IActionCollator collator)
    {
      lock (_collators)
      {
        _collators.Add(collator);
        // Setup runs only on the 0-to-1 transition and is queued one step below
        // DispatcherHighPriority instead of running inline under the lock.
        if (_collators.Count == 1)
        {
          host.BeginInvoke(AsyncTaskPriority.DispatcherHighPriority - 1, () =>
          {
            CompositionTarget.Rendering += _callback;
            _timer = new PlatformDispatcherTimer(
              _timerInterval,
              NationalInstruments.Core.PlatformDispatcher.UIDispatcher,
              PlatformDispatcherPriority.SystemIdle,
              TimerElapsed);
            // The null check covers the case where a queued Unregister cleared _timer before this
            // start runs.
            _timer.Dispatcher.BeginInvoke(PlatformDispatcher.AsyncOperationAlwaysValid, () => _timer?.Start());
          }
            );
        }
      }
    }

    public static void Unregister(ICompositionHost host, IActionCollator collator)
    {
      lock (_collators)
      {
        _collators.Remove(collator);
        if (_collators.Count == 0)
        {
          host.BeginInvoke(AsyncTaskPriority.DispatcherHighPriority - 1, () =>
          {
            CompositionTarget.Rendering -= _callback;
            // The local copy lets _timer become null at once for ResetTimer and RenderingCallback,
            // while the queued Stop still reaches the old timer.
            var timerForDispatch = _timer;
            _timer = null;
            timerForDispatch?.Dispatcher.BeginInvoke(PlatformDispatcher.AsyncOperationAlwaysValid, () => timerForDispatch?.Stop());
          });
        }
      }
    }

    private static void TimerElapsed(object sender, EventArgs e)
    {
      FireNotifications();
    }

    private static void RenderingCallback(object sender, EventArgs e)
    {
      // The cast relies on Rendering supplying RenderingEventArgs.
      var args = (RenderingEventArgs)e;
      //Ignore any event handler callbacks that are for an older render
      if (args.RenderingTime > _lastRenderingTime)
      {
        _lastRenderingTime = args.RenderingTime;
        FireNotifications();

        //Reset the timer in case any actions were queued during the above FireNotifications.
        _timer?.Dispatcher.BeginInvoke(PlatformDispatcher.AsyncOperationAlwaysValid, ResetTimer);
      }
    }

    private static void ResetTimer()
    {
      // Reading into a local means the check and the assignment act on the same instance, even if
      // Unregister nulls the field in between.
      var timer = _timer;
      if (timer != null)
        timer.Interval = _timerInterval;
    }

    private static void FireNotifications()
    {
      IList<IActionCollator> collators;
      lock (_collators)
      {
        // The collators are called on a snapshot outside the lock, so a collator can register or
        // unregister during the loop without changing it.
        collators = _collators.ToArray();
      }

      foreach (var collator in collators)
      {
        collator.ProcessPendingDataChanges(true);
      }
    }
  }
}
