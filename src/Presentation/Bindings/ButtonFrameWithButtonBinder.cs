/*
 * Shows the frame's DisplayText as the button's content, once at bind time and again whenever
 * DisplayText changes.
 */
using Avalonia.Controls;

namespace SolmeTix.Presentation.Bindings;

public class ButtonFrameWithButtonBinder : BindingController<Button, ITextFrame>
{
    protected override void Bind()
    {
        SubscribeOnPropertyChanged(Frame, nameof(Frame.DisplayText), UpdateText);
        UpdateText();
    }

    private void UpdateText()
    {
        View.Content = Frame.DisplayText;
    }
}
