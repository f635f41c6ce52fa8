/*
 * Checks binding at two levels. FrameBinder is tested on real Avalonia views, and the binding
 * manager is tested directly with recording controllers that write into the frame itself. Because
 * each frame is a string list, the exact order of bind and unbind calls for one binding can be
 * compared.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using SolmeTix.AvaloniaUI.Presentation;
using Xunit;

namespace SolmeTix.Avalonia.Tests
{
    public class BindingTests
    {
        [AvaloniaFact]
        public void FrameBinderBindsChangesAndClears()
        {
            TestApp.Compose();
            var first = new TextFrame { Text = "first" };
            var second = new TextFrame { Text = "second" };
            var view = new TextBlock();

            FrameBinder.SetFrame(view, first);
            Assert.Equal("first", view.Text);
            FrameBinder.SetFrame(view, second);
            // Once the view has moved to the second frame, changes on the first frame must no
            // longer reach it.
            first.Text = "changed";
            Assert.Equal("second", view.Text);
            Assert.Same(second, view.GetBindedFrame());
            Assert.Equal(new object[] { view }, FrameBinder.GetBindedViews(second));
            Assert.Empty(FrameBinder.GetBindedViews(first));
            FrameBinder.SetFrame(view, null);
            Assert.False(view.IsBinded());

            var child = new TextBlock();
            var panel = new StackPanel { Children = { child } };
            panel.BindFrame(first);
            child.BindFrame(second);
            Assert.True(child.IsBinded());
            // Unbinding the panel with its children also clears the child, even though the child
            // is bound to a different frame.
            panel.UnbindFrameWithChildren();
            Assert.False(panel.IsBinded());
            Assert.False(child.IsBinded());
        }

        [AvaloniaFact]
        public void ControllersBindInOrderAndUnbindLatestFirst()
        {
            TestApp.Compose(new RecordingModule());
            var manager = Service<IBindingManager>.GetInstance();
            var view = new object();
            var first = new Log();
            var second = new Log();

            // The first call binds first, kept, last and late into the first log, and the refused
            // controller adds nothing.
            manager.Bind(view, first);
            // Same frame again, so nothing is logged.
            manager.Bind(view, first);
            // Switching frames unbinds in reverse into the first log: late, last, then first. Kept
            // is skipped because its NeedUnbind is false.
            manager.Bind(view, second);
            manager.Unbind(view);
            // The view is already unbound, so this second call must log nothing.
            manager.Unbind(view);

            // Both logs expect the same sequence, because each Bind gets new controllers built
            // from the same factories.
            var bound = new[] { "bind first", "bind kept", "bind last", "bind late" };
            var unbound = new[] { "unbind late", "unbind last", "unbind first" };
            Assert.Equal(bound.Concat(unbound), first);
            Assert.Equal(bound.Concat(unbound), second);
        }

        /// <summary>
        /// A list used as the frame type, so controllers can write straight into the frame they are
        /// bound to.
        /// </summary>
        private class Log : List<string>
        {
        }

        private class Recording : FrameController<Log>
        {
            private readonly string _name;

            public Recording(string name)
            {
                _name = name;
            }

            /// <summary>
            /// Only the controller named refused declines after the type check, so it never logs or
            /// unbinds.
            /// </summary>
            protected override bool CanBind => _name != "refused";

            /// <summary>
            /// Only the controller named kept asks not to be unbound.
            /// </summary>
            protected override bool NeedUnbind => _name != "kept";

            protected override void Bind()
            {
                Frame.Add("bind " + _name);
            }

            protected override void Unbind()
            {
                Frame.Add("unbind " + _name);
                // Calls the base to run any registered unbind actions after logging.
                base.Unbind();
            }
        }

        /// <summary>
        /// The attribute moves Late to the end of the order even though it is registered first.
        /// </summary>
        [RunsAfterAll]
        private class Late : Recording
        {
            public Late() : base("late")
            {
            }
        }

        private class RecordingModule : Module
        {
            public override void RegisterServices(ICompositionBatch batch)
            {
                batch.RegisterController(() => new Late());
                batch.RegisterController(() => new Recording("first"));
                batch.RegisterController(() => new Recording("refused"));
                batch.RegisterController(() => new Recording("kept"));
                batch.RegisterController(() => new Recording("last"));
            }
        }
    }
}
