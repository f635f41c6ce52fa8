/*
 * Starts an Avalonia desktop app whose window is made of stock controls, each paired with a frame
 * object. Main configures and runs the app. Once the framework is ready, App composes the
 * container from three modules and only then builds the main window, so Compose runs before any
 * control is bound to its frame. The only state shared across calls is the click counter captured
 * by the button handler.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Templates;
using Avalonia.Themes.Fluent;
using SolmeTix.AvaloniaUI.Presentation;
using SolmeTix.Platform;

namespace SolmeTix.Example
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            AppBuilder.Configure<App>().UsePlatformDetect().WithInterFont().StartWithClassicDesktopLifetime(args);
        }
    }

    public class App : Application
    {
        public override void Initialize()
        {
            Styles.Add(new FluentTheme());
        }

        public override void OnFrameworkInitializationCompleted()
        {
            Container.Compose(new CoreModule(), new PlatformModule(), new BindingsModule());
            // Only the classic desktop lifetime gets a window; under any other lifetime no main
            // window is set.
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                desktop.MainWindow = CreateMainWindow();
            }
            base.OnFrameworkInitializationCompleted();
        }

        private static Window CreateMainWindow()
        {
            var message = new TextFrame { Text = "Hello from **SolmeTix**", Features = { new MarkDown() } };
            var button = new ButtonFrame { Text = "Click me" };
            var clicks = 0;
            // The handler captures clicks, and the pre-increment makes the first click write
            // "Clicked **1** times" and the second "Clicked **2** times".
            button.Executed += () => message.Text = $"Clicked **{++clicks}** times";
            var names = new ListFrame { DataSource = new[] { "Alpha", "Beta", "Gamma" } };
            // The template wraps each string item in a TextBlock inside an ItemsControlItem.
            var list = new ListBox
            {
                ItemTemplate = new FuncDataTemplate<string>((text, _) => new ItemsControlItem { Children = { new TextBlock { Text = text } } }),
            };

            var panel = new StackPanel
            {
                Margin = new Thickness(20),
                Spacing = 10,
                Children =
                {
                    Bound(new TextBlock(), message),
                    Bound(new Button(), button),
                    Bound(new CheckBox(), new CheckBoxFrame { Text = "Remember me", Checked = true }),
                    Bound(new ToggleSwitch(), new SwitchFrame { OnText = "Online", OffText = "Offline", Checked = false }),
                    Bound(new TextBox(), new TextEditorFrame { Hint = "Your name" }),
                    Bound(list, names),
                },
            };
            return new Window { Title = "SolmeTix.Avalonia example", Width = 400, Height = 480, Content = panel };
        }

        /// <summary>
        /// Passes the control and its frame to FrameBinder.SetFrame and returns the same control,
        /// so each pairing fits inline in the Children initializer.
        /// </summary>
        private static Control Bound(Control control, object frame)
        {
            FrameBinder.SetFrame(control, frame);
            return control;
        }
    }
}
