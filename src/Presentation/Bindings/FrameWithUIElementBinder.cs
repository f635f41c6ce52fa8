/*
 * Shows or hides a visual from the frame's IsVisible result, applied once at bind time and again
 * whenever State changes.
 */
using Avalonia;
using Avalonia.Controls;

namespace SolmeTix.Presentation.Bindings;

public class FrameWithUIElementBinder : BindingController<Visual, IFrame>
{
    protected override void Bind()
    {
        UpdateVisibility();
        SubscribeOnPropertyChanged(Frame, nameof(Frame.State), UpdateVisibility);
    }

    private void UpdateVisibility()
    {
        // A frame that offers IManualControlledVisibility applies the visual state itself, instead
        // of IsVisible being set directly.
        if (Frame.As<IManualControlledVisibility>() is { } visibility)
        {
            visibility.ApplyVisualState(View, Frame.IsVisible());
        }
        else
        {
            View.IsVisible = Frame.IsVisible();
        }
    }
}
