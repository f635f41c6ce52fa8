/*
 * Enables or disables a control from the frame's IsEnabled result, at bind time and whenever the
 * frame's State changes.
 */
using Avalonia.Controls;

namespace SolmeTix.Presentation.Bindings;

public class FrameWithControlBinder : BindingController<Control, IFrame>
{
    protected override void Bind()
    {
        SubscribeOnPropertyChanged(Frame, nameof(Frame.State), UpdateEnabled);
        UpdateEnabled();
    }

    private void UpdateEnabled()
    {
        View.IsEnabled = Frame.IsEnabled();
    }
}
