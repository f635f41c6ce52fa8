using Avalonia.Controls;
using Avalonia.Input;

namespace SolmeTix.Presentation.Bindings;

public class CommandFrameWithUIElementBinder : BindingController<Control, ICommandFrame>
{
    protected override void Bind()
    {
        var view = View;
        view.Tapped += OnViewTapped;
        RunWhenUnbind(() => { view.Tapped -= OnViewTapped; });
    }

    private void OnViewTapped(object? sender, TappedEventArgs tappedRoutedEventArgs)
    {
        Frame.Execute();
    }
}
