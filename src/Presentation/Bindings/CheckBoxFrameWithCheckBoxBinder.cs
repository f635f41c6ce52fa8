/*
 * Binds a check box to a checkbox frame in both directions. The frame's DisplayText and Checked
 * are pushed into the view, and the box's IsCheckedChanged writes IsChecked back into Checked.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace SolmeTix.Presentation.Bindings;

public class CheckBoxFrameWithCheckBoxBinder : BindingController<CheckBox, ICheckBoxFrame>
{
    protected override void Bind()
    {
        SubscribeOnPropertyChanged(Frame, nameof(Frame.DisplayText), UpdateText);
        SubscribeOnPropertyChanged(Frame, nameof(Frame.Checked), UpdateChecked);
        UpdateText();
        UpdateChecked();
        View.IsCheckedChanged += OnViewIsCheckedChanged;
        View.IsCheckedChanged += OnViewIsCheckedChanged;
    }

    private void UpdateText()
    {
        // Content that isn't a string reads as null here, so it compares equal to a null
        // DisplayText.
        if (View.Content as string == Frame.DisplayText)
        {
            return;
        }

        View.Content = Frame.DisplayText;
    }

    private void UpdateChecked()
    {
        // Skipping equal values ends the round trip: a click sets Frame.Checked, the frame's
        // change notice calls this method, and it returns without touching the box.
        if (View.IsChecked == Frame.Checked)
        {
            return;
        }

        View.IsChecked = Frame.Checked;
    }

    private void OnViewIsCheckedChanged(object? sender, RoutedEventArgs e)
    {
        Frame.Checked = View.IsChecked;
    }

    protected override void Unbind()
    {
        View.IsCheckedChanged -= OnViewIsCheckedChanged;
        View.IsCheckedChanged -= OnViewIsCheckedChanged;

        base.Unbind();
    }
}
