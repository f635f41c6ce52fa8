/*
 * Makes a menu item act for a button frame: the header tracks DisplayText, and each click runs the
 * frame's Execute.
 */
using Avalonia.Controls;

namespace SolmeTix.Presentation.Bindings;

public class ButtonFrameWithMenuItemBinding : BindingController<MenuItem, ButtonFrame>
{
    protected override void Bind()
    {
        SubscribeOnPropertyChanged(Frame, nameof(Frame.DisplayText), UpdateText);
        UpdateText();
        View.Click += ViewOnClick;
    }

    protected override void Unbind()
    {
        // Detaching the click handler here stops later clicks from executing the frame.
        View.Click -= ViewOnClick;

        base.Unbind();
    }

    private void ViewOnClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        Frame.Execute();
    }

    private void UpdateText()
    {
        View.Header = Frame.DisplayText;
    }
}
