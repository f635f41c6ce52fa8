using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Themes.Fluent;
using Avalonia.Threading;
using SolmeTix;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(SolmeTix.Avalonia.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolmeTix.Avalonia.Tests
{
    public class TestApp : Application
    {
        public override void Initialize()
        {
            // Without a theme, controls get no templates, so there is no ScrollViewer and no item
            // containers to test.
            Styles.Add(new FluentTheme());
        }

        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

        /// <summary>
        /// Composes the library as an app does, with the test's own modules after it.
        /// </summary>
        public static void Compose(params Module[] modules)
        {
            Container.Compose(new Module[] { new CoreModule(), new PlatformModule(), new BindingsModule() }.Concat(modules).ToArray());
        }

        /// <summary>
        /// Shows the control in a window and lets it lay out.
        /// </summary>
        public static Window Show(Control content)
        {
            // A fixed window size gives layout finite bounds.
            var window = new Window { Width = 400, Height = 300, Content = content };
            window.Show();
            // Showing the window only queues layout, so the queued jobs are run here so that
            // bounds are real when the caller reads them.
            Dispatcher.UIThread.RunJobs();
            return window;
        }

        /// <summary>
        /// Presses and releases the left mouse button over the middle of the control, as a user clicks.
        /// </summary>
        public static void Click(Window window, Visual control)
        {
            // The control must be inside this window. Otherwise TranslatePoint gives null and this
            // line throws.
            var point = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
            window.MouseDown(point, MouseButton.Left);
            window.MouseUp(point, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
        }
    }
}
