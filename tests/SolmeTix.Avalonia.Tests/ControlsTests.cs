/*
 * Checks how frames show on Avalonia controls. State maps to visibility and enablement unless a
 * feature takes over visibility. Text frames reach text blocks, runs and menu headers, with
 * markdown turned into bold runs. Button and check frames react to clicks, and switch frames
 * follow their checking states. Culture changes re-translate switch texts, view models become
 * DataContext, and a view that implements IUnbindable is told when its frame is unbound.
 */
using System.Globalization;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using SolmeTix.AvaloniaUI.Presentation;
using Xunit;

namespace SolmeTix.Avalonia.Tests
{
    public class ControlsTests
    {
        [AvaloniaFact]
        public void FrameStateShowsAsVisibleAndEnabled()
        {
            TestApp.Compose();
            var frame = new TextFrame();
            var view = new TextBlock();
            view.BindFrame(frame);
            // Disabled keeps the view visible but turns IsEnabled off.
            frame.State = FrameState.Disabled;
            Assert.True(view.IsVisible);
            Assert.False(view.IsEnabled);
            frame.State = FrameState.Hidden;
            Assert.False(view.IsVisible);

            var visibility = new ManualVisibility();
            // Adding an IManualControlledVisibility feature hands visibility to that feature.
            var manual = new TextFrame { Features = { visibility } };
            var manualView = new TextBlock();
            manualView.BindFrame(manual);
            manual.State = FrameState.Hidden;
            // The view stays visible; instead, the feature receives the view and false.
            Assert.True(manualView.IsVisible);
            Assert.Equal(new object[] { manualView, false }, visibility.Applied);
        }

        [AvaloniaFact]
        public void TextFramesShowOnTextControls()
        {
            TestApp.Compose();
            var markdown = new TextBlock();
            // The MarkDown feature makes "a **b** c" render as three runs: "a ", a bold "b" and a
            // normal " c".
            markdown.BindFrame(new TextFrame { Text = "a **b** c", Features = { new MarkDown() } });
            var runs = markdown.Inlines!.OfType<Run>().ToArray();
            Assert.Equal(new[] { "a ", "b", " c" }, runs.Select(x => x.Text));
            Assert.Equal(FontWeight.Bold, runs[1].FontWeight);
            Assert.Equal(FontWeight.Normal, runs[2].FontWeight);

            var plain = new TextBlock();
            // A plain string bound as the frame shows as the text itself.
            plain.BindFrame("plain");
            Assert.Equal("plain", plain.Text);

            var frame = new TextFrame { Text = "run" };
            var run = new Run();
            var menuItem = new MenuItem();
            run.BindFrame(frame);
            menuItem.BindFrame(frame);
            // The run and the menu item share the frame, and both follow its later text change.
            frame.Text = "changed";
            Assert.Equal("changed", run.Text);
            Assert.Equal("changed", menuItem.Header);
        }

        [AvaloniaFact]
        public void ClickExecutesButtonFrameOnce()
        {
            TestApp.Compose();
            var executed = 0;
            var frame = new ButtonFrame { Text = "Go" };
            frame.Executed += () => executed++;
            var button = new Button();
            var menuItem = new MenuItem();
            // The controls go into a shown window before the clicks are sent through it.
            var window = TestApp.Show(new StackPanel { Children = { new Menu { Items = { menuItem } }, button } });
            button.BindFrame(frame);
            menuItem.BindFrame(frame);
            Assert.Equal("Go", button.Content);

            TestApp.Click(window, button);
            // One click on the button gives exactly one execution; a second click through the menu
            // item adds one more.
            Assert.Equal(1, executed);
            TestApp.Click(window, menuItem);
            Assert.Equal(2, executed);
        }

        [AvaloniaFact]
        public void CheckedGoesBothWaysWithCheckControls()
        {
            TestApp.Compose();
            var checkBox = new CheckBox();
            var toggleButton = new ToggleButton();
            var menuItem = new MenuItem();
            var window = TestApp.Show(new StackPanel { Children = { new Menu { Items = { menuItem } }, checkBox, toggleButton } });
            // Each control gets its own new frame with Checked false, so one loop pass cannot
            // affect the next.
            foreach (var view in new Control[] { checkBox, toggleButton, menuItem })
            {
                var frame = new CheckBoxFrame { Text = "Check", Checked = false };
                view.BindFrame(frame);
                TestApp.Click(window, view);
                Assert.True(frame.Checked);
                frame.Checked = false;
                // The menu item exposes IsChecked itself. CheckBox derives from ToggleButton, so
                // the cast covers the other two controls.
                Assert.False(view is MenuItem item ? item.IsChecked : ((ToggleButton)view).IsChecked);
            }
        }

        [AvaloniaFact]
        public void ToggleSwitchRunsTheSwitchFrameChecking()
        {
            TestApp.Compose();
            var frame = new SwitchFrame { OnText = "On", OffText = "Off", Checked = false };
            var view = new ToggleSwitch();
            var window = TestApp.Show(view);
            view.BindFrame(frame);
            Assert.Equal("On", view.OnContent);
            Assert.Equal("Off", view.OffContent);

            TestApp.Click(window, view);
            // With the extended behaviour off, one click checks the frame directly.
            Assert.Equal(SwitchCheckState.Checked, frame.CheckState);
            frame.ExtendedBehaviorEnabled = true;
            TestApp.Click(window, view);
            // With the extended behaviour on, unchecking stops in UncheckInProgress until
            // FinishUnchecking is called.
            Assert.Equal(SwitchCheckState.UncheckInProgress, frame.CheckState);
            frame.FinishUnchecking(true);
            Assert.Equal(SwitchCheckState.Unchecked, frame.CheckState);
            // Finishing with true completes the uncheck, and the view follows it.
            Assert.False(view.IsChecked);
        }

        [AvaloniaFact]
        public void CultureChangeTranslatesSwitchTexts()
        {
            // The language module registers CultureSuffix, so Translate gives text + "/" + culture
            // name.
            TestApp.Compose(new LanguageModule());
            // Language is static and keeps its culture between tests, so the test sets a known
            // culture first.
            Language.CurrentCulture = CultureInfo.GetCultureInfo("en");
            var frame = new SwitchFrame { OnText = "On", OffText = "Off" };
            var view = new ToggleSwitch();
            view.BindFrame(frame);
            // "On" under "en" becomes "On/en".
            Assert.Equal("On/en", view.OnContent);
            Language.CurrentCulture = CultureInfo.GetCultureInfo("de");
            // The culture change event makes the bound switch re-translate both texts, for example
            // "On/de".
            Assert.Equal("On/de", view.OnContent);
            Assert.Equal("Off/de", view.OffContent);
        }

        [AvaloniaFact]
        public void ViewModelsBecomeDataContext()
        {
            TestApp.Compose();
            var page = new Page();
            var userControl = new UserControl();
            var window = new Window();
            var border = new Border();
            userControl.BindFrame(page);
            window.BindFrame(page);
            border.BindFrame(page);
            // The same page object becomes the DataContext of each of the three control kinds.
            Assert.Same(page, userControl.DataContext);
            Assert.Same(page, window.DataContext);
            Assert.Same(page, border.DataContext);
        }

        [AvaloniaFact]
        public void UnbindableViewIsUnboundWithItsFrame()
        {
            TestApp.Compose();
            var view = new UnbindableBorder();
            view.BindFrame(new TextFrame());
            view.UnbindFrame();
            // UnbindFrame calls the view's own Unbind exactly once.
            Assert.Equal(1, view.Unbinds);
        }

        private class ManualVisibility : IManualControlledVisibility
        {
            public object[] Applied { get; private set; }

            public void ApplyVisualState(object view, bool visible)
            {
                // Stores the last call only, so the test sees the most recent view and visibility.
                Applied = new[] { view, visible };
            }
        }

        private class Page : IPageVM
        {
        }

        private class UnbindableBorder : Border, IUnbindable
        {
            public int Unbinds { get; private set; }

            public void Unbind()
            {
                Unbinds++;
            }
        }

        private class LanguageModule : Module
        {
            public override void RegisterServices(ICompositionBatch batch)
            {
                batch.Replace<ILanguageService>(() => new CultureSuffix());
            }
        }

        private class CultureSuffix : ILanguageService
        {
            /// <summary>
            /// Makes any translation visible in assertions without a real language package.
            /// </summary>
            public string Translate(string text, CultureInfo culture) => text + "/" + culture.Name;
        }
    }
}
