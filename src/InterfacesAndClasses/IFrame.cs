using System.ComponentModel;

namespace SolmeTix
{
    public interface IFrame : INotifyPropertyChanged
    {
        FrameState State { get; set; }
        /// <summary>
        /// What is attached to the frame: markers such as MarkDown, and behaviours such as IVirtuallyScrollable.
        /// </summary>
        IList<object> Features { get; }
    }

    public enum FrameState
    {
        Enabled,
        Disabled,
        Hidden,
    }

    public interface IManualControlledVisibility
    {
        void ApplyVisualState(object view, bool visible);
    }

    /// <summary>
    /// When a binding is removed, UnbindableViewBinder calls Unbind on views that implement this
    /// interface.
    /// </summary>
    public interface IUnbindable
    {
        void Unbind();
    }

    /// <summary>
    /// Any Visual view gets its IViewModel frame as DataContext, set after all other controllers
    /// have bound.
    /// </summary>
    public interface IViewModel
    {
    }

    public interface IPageVM : IViewModel
    {
    }

    public interface IItemVM
    {
    }

    public enum ItemPositionEnum
    {
        Single,
        First,
        Inner,
        Last,
    }
}
