using Avalonia.Controls;
using Avalonia.Input;

namespace SolmeTix.Presentation.Bindings;

/// <summary>
/// Bound only where tapping is the way to run the frame; a menu item with a ButtonFrame is left to
/// its Click binding.
/// </summary>
public class CommandFrameWithUIElementBinder : BindingController<Control, ICommandFrame>
{
    /// <summary>
    /// A menu item executes its ButtonFrame on Click (ButtonFrameWithMenuItemBinding), not again on Tapped.
    /// </summary>
    protected override bool CanBind => !(View is MenuItem && Frame is ButtonFrame);

    protected override void Bind()
    {
        var view = View;
        view.Tapped += OnViewTapped;
        // The view is captured in a local so the unsubscribe at unbind detaches from the same
        // control the handler was added to.
        RunWhenUnbind(() => { view.Tapped -= OnViewTapped; });
    }

    private void OnViewTapped(object? sender, TappedEventArgs e)
    {
        Frame.Execute();
    }
}
