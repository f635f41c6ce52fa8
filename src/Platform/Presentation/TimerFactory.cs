/*
 * Starts an Avalonia dispatcher timer; returning true keeps it ticking until disposed.
 */
using Avalonia.Threading;
using System;

namespace SolmeTix.Platform.Presentation
{
    public class TimerFactory : ITimerFactory
    {
        public IDisposable Start(TimeSpan interval, Action tick) => DispatcherTimer.Run(() =>
        {
            tick();
            return true;
        }, interval);
    }
}
