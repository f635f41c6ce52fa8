/*
 * Presents a checkbox frame as a checkable menu item whose header follows DisplayText and whose
 * check mark follows Checked, with null shown as unchecked.
 */
using Avalonia.Controls;

namespace SolmeTix.Presentation.Bindings;

public class CheckBoxFrameWithMenuItemBinding : BindingController<MenuItem, CheckBoxFrame>
{
    protected override void Bind()
    {
        SubscribeOnPropertyChanged(Frame, nameof(Frame.DisplayText), UpdateText);
        SubscribeOnPropertyChanged(Frame, nameof(Frame.Checked), UpdateToggle);
        UpdateText();
        UpdateToggle();
        View.Click += ViewOnClick;
    }

    protected override void Unbind()
    {
        View.Click -= ViewOnClick;

        base.Unbind();
    }

    private void ViewOnClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // A click toggles the frame and treats null as false, so null becomes true; the menu item
        // then follows through the Checked subscription.
        Frame.Checked = !(Frame.Checked ?? false);
    }

    private void UpdateText()
    {
        View.Header = Frame.DisplayText;
    }

    private void UpdateToggle()
    {
        View.IsChecked = Frame.Checked ?? false;
    }
}
