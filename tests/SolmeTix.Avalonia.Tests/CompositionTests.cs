/*
 * Checks that the test composition supplies working platform services: the main-thread dispatcher,
 * a singleton console log, and a timer that ticks on the UI thread until disposed. It also checks
 * the set of types registered for reflection.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using SolmeTix.AvaloniaUI.Presentation;
using SolmeTix.Platform.Presentation;
using SolmeTix.Trimming;
using Xunit;

namespace SolmeTix.Avalonia.Tests
{
    public class CompositionTests
    {
        [AvaloniaFact]
        public void ModulesRegisterThePlatformServices()
        {
            TestApp.Compose();
            Assert.IsType<MainThreadDispatcher>(Service<IMainThreadDispatcher>.GetInstance());
            // The container caches the first instance, so two requests return the same object.
            Assert.Same(Service<ILogService>.GetInstance(), Service<ILogService>.GetInstance());

            var console = Console.Out;
            var output = new StringWriter();
            // Standard output is redirected to capture the log line and restored in finally so
            // later tests write to the console again.
            Console.SetOut(output);
            try
            {
                Service<ILogService>.GetInstance().Log("logged line");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("logged line", output.ToString());

            var ticks = 0;
            // Cancels on its own after 5000 ms, so the loop below cannot hang if the ticks never
            // come.
            var twoTicks = new CancellationTokenSource(5000);
            var timer = Service<ITimerFactory>.GetInstance().Start(TimeSpan.FromMilliseconds(10), () =>
            {
                Assert.True(Dispatcher.UIThread.CheckAccess());
                if (++ticks == 2) twoTicks.Cancel();
            });
            // Runs the UI loop until the second tick cancels the token.
            Dispatcher.UIThread.MainLoop(twoTicks.Token);
            Assert.Equal(2, ticks);
            timer.Dispose();
            // Runs the loop for another 100 ms after disposal; the count must stay at 2.
            Dispatcher.UIThread.MainLoop(new CancellationTokenSource(100).Token);
            Assert.Equal(2, ticks);
        }

        [AvaloniaFact]
        public void LoadingTheAssemblyRegistersTheReflectedTypes()
        {
            // Checks the exact number of registered types and that SwitchFrame is one of them.
            Assert.Equal(35, ReflectionTypes.Types.Count);
            Assert.Contains(typeof(SwitchFrame), ReflectionTypes.Types);
        }
    }
}
