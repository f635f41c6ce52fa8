/*
 * Exposes an attached Frame property whose coerce callback keeps a view's binding in step with the
 * frame assigned to it, while all binding bookkeeping is delegated to the IBindingManager service.
 * Setting Frame on a control drops the view's earlier binding when the frame differs and then
 * binds the new one. The static helpers ask that same manager for a view's frame, a frame's views
 * or a view's binding.
 */
using Avalonia;
using Avalonia.Data;
using System.Linq;

namespace SolmeTix.AvaloniaUI.Presentation;

public static class FrameBinder
{
    public static readonly StyledProperty<object> FrameProperty =
        AvaloniaProperty.RegisterAttached<AvaloniaObject, object>("Frame", typeof(FrameBinder), null, inherits: false, BindingMode.OneWay, null, (AvaloniaObject view, object frame) =>
        {
            // With no target object, the value is returned unchanged and the manager is never
            // called.
            if (view == null)
            {
                return frame;
            }

            var currentFrame = GetBindedFrame(view);

            // This is a reference comparison, so a different frame, including null, removes the
            // existing binding before any new one is made.
            if (currentFrame != frame)
            {
                Unbind(view);
            }

            if (frame != null)
            {
                Bind(view, frame);
            }

            return frame;
        });

    /// <summary>
    /// Resolved through Service on every access rather than kept in a field.
    /// </summary>
    private static IBindingManager Manager => Service<IBindingManager>.GetInstance();

    public static void Bind(object view, object frame)
    {
        Manager.Bind(view, frame);
    }

    public static void Unbind(object view)
    {
        Manager.Unbind(view);
    }

    public static object GetBindedFrame(object view)
    {
        return Manager.GetViewBinding(view)?.Frame;
    }

    public static object[] GetBindedViews(object frame)
    {
        return Manager.GetFrameBindings(frame).Select(x => x.View).ToArray();
    }

    public static bool IsViewBinded(object view)
    {
        return Manager.GetViewBinding(view) != null;
    }

    public static IBinding GetViewBinding(object view)
    {
        return Manager.GetViewBinding(view);
    }

    public static object GetFrame(AvaloniaObject target)
    {
        return target.GetValue(FrameProperty);
    }

    public static void SetFrame(AvaloniaObject dependencyObject, object value)
    {
        dependencyObject.SetValue(FrameProperty, value);
    }
}
