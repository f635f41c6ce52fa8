/*
 * Mirrors keyboard focus on an input element into the editor frame: gaining focus sets Active to
 * true and losing it sets Active to false.
 */
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SolmeTix.Presentation.Bindings;

public class FocusableWithInputBinder : BindingController<IInputElement, IEditorFrame>
{
    protected override void Bind()
    {
        // Active isn't seeded at bind time, so it changes only on the next focus event.
        View.GotFocus += ViewOnGotFocus;
        View.LostFocus += ViewOnLostFocus;
    }

    protected override void Unbind()
    {
        View.GotFocus -= ViewOnGotFocus;
        View.LostFocus -= ViewOnLostFocus;
    }

    private void ViewOnLostFocus(object? sender, RoutedEventArgs e)
    {
        Frame.Active = false;
    }

    private void ViewOnGotFocus(object? sender, GotFocusEventArgs e)
    {
        Frame.Active = true;
    }
}
