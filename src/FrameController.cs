/*
 * Base classes for controllers. TryBind checks the frame type and the view, stores Frame, checks
 * CanBind and then calls Bind. Subclasses register cleanup through RunWhenUnbind or the Subscribe
 * helpers, and Unbind runs those actions once. BindingController narrows AcceptView so the view
 * must be a TView, and it stores View.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace SolmeTix
{
    /// <summary>
    /// Works on a frame alone: it binds with any view.
    /// </summary>
    public abstract class FrameController<TFrame> : IController
    {
        /// <summary>
        /// Cleanup actions, run in the order they were registered.
        /// </summary>
        private readonly List<Action> _unbindActions = new();

        protected TFrame Frame { get; private set; }

        protected virtual bool CanBind => true;

        protected virtual bool NeedUnbind => true;

        protected abstract void Bind();

        protected virtual void Unbind()
        {
            // The actions are copied and the list is cleared before any of them run. This keeps an
            // action from running twice if Unbind is reached again, and anything registered while
            // the actions run is kept for the next Unbind.
            var actions = _unbindActions.ToArray();
            _unbindActions.Clear();
            actions.Foreach(x => x());
        }

        internal virtual bool AcceptView(object view)
        {
            return true;
        }

        bool IController.TryBind(object view, object frame)
        {
            // AcceptView runs before Frame is set. In BindingController, AcceptView also stores
            // View.
            if (frame is not TFrame typedFrame || !AcceptView(view)) return false;
            // Frame is set before CanBind is read, so an override of CanBind can inspect the
            // frame.
            Frame = typedFrame;
            if (!CanBind) return false;
            Bind();
            return true;
        }

        bool IController.NeedUnbind => NeedUnbind;

        void IController.Unbind()
        {
            Unbind();
        }

        protected void RunWhenUnbind(Action action)
        {
            _unbindActions.Add(action);
        }

        protected void SubscribeOnPropertyChanged(INotifyPropertyChanged source, string propertyName, Action action)
        {
            SubscribeOnPropertyChanged(source, name =>
            {
                if (name == propertyName) action();
            });
        }

        protected void SubscribeOnPropertyChanged(INotifyPropertyChanged source, Action<string> action)
        {
            // The handler is kept in a variable so the exact same delegate can be removed on
            // unbind.
            PropertyChangedEventHandler handler = (_, e) => action(e.PropertyName);
            source.PropertyChanged += handler;
            RunWhenUnbind(() => source.PropertyChanged -= handler);
        }

        protected void SubscribeOnDataSourceChanged(IListFrame frame, Action action)
        {
            // Holds the collection that is currently subscribed. If DataSource does not raise
            // collection changes, only replacing DataSource triggers the action.
            INotifyCollectionChanged collection = null;
            NotifyCollectionChangedEventHandler handler = (_, _) => action();
            void Subscribe()
            {
                // Detaching from the old collection before attaching to the new one stops events
                // from a replaced DataSource.
                if (collection != null) collection.CollectionChanged -= handler;
                collection = frame.DataSource as INotifyCollectionChanged;
                if (collection != null) collection.CollectionChanged += handler;
            }

            Subscribe();
            // When DataSource is replaced, the handler is moved to the new collection and the
            // action runs once.
            SubscribeOnPropertyChanged(frame, nameof(IListFrame.DataSource), () =>
            {
                Subscribe();
                action();
            });
            // Only the collection handler needs removing here, because the property subscription
            // registered its own unbind action.
            RunWhenUnbind(() =>
            {
                if (collection != null) collection.CollectionChanged -= handler;
            });
        }

        protected void RunOnUIThread(Action action)
        {
            // The dispatcher is resolved from the container on every call, so
            // IMainThreadDispatcher must be registered. On the main thread the action runs at
            // once; otherwise it is queued.
            var dispatcher = Service<IMainThreadDispatcher>.GetInstance();
            if (dispatcher.IsMainThread)
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }

    /// <summary>
    /// Joins one kind of frame to one kind of view: it binds only when the view is a TView.
    /// </summary>
    public abstract class BindingController<TView, TFrame> : FrameController<TFrame>
    {
        protected TView View { get; private set; }

        internal override bool AcceptView(object view)
        {
            if (view is not TView typedView) return false;
            View = typedView;
            return true;
        }
    }
}
