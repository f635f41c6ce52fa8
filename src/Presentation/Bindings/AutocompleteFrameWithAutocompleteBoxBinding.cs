/*
 * Keeps an AutoCompleteBox and an autocomplete frame in step in both directions. Frame property
 * changes are routed by name to update methods that push items, selection, text, length limit,
 * hint and focus into the box. The box's selection and typed text are written back into the frame,
 * and text flows back only while the frame is Active.
 */
using Avalonia.Controls;
using System.ComponentModel;

namespace SolmeTix.Presentation.Bindings;

public class AutocompleteFrameWithAutocompleteBoxBinding : BindingController<AutoCompleteBox, IAutocompleteFrame>
{
    protected override void Bind()
    {
        View.ItemFilter = ItemFilter;

        Frame.PropertyChanged += OnFramePropertyChanged;
        View.SelectionChanged += UpdateSelectedItem;
        View.ItemSelector = ItemSelector;

        // This is separate from the switch below: becoming Active also runs OnFocusChanged, which
        // may open the drop-down.
        SubscribeOnPropertyChanged(Frame, nameof(Frame.Active), OnFocusChanged);

        UpdateText();
        UpdateMaxLength();
        UpdateFocus();
        UpdateHint();
        UpdateSelectedItem();
        UpdateItems();

        // Hooked after the initial UpdateText, so seeding the view's text cannot write back into
        // the frame.
        View.TextChanged += OnViewTextChanged;

        RunWhenUnbind(
        () =>
        {
        });
    }

    private string ItemSelector(string? search, object? item)
    {
        // Shows an option's DisplayText; any other item falls back to the search text and then to
        // an empty string, so a plain item searched with "ab" yields "ab".
        return (item as ISelectorOption)?.DisplayText ?? search ?? "";
    }

    protected override void Unbind()
    {
        View.SelectionChanged -= UpdateSelectedItem;
        Frame.PropertyChanged -= OnFramePropertyChanged;
        View.TextChanged -= OnViewTextChanged;

        base.Unbind();
    }

    private bool ItemFilter(string? search, object? item)
    {
        // With no frame filter set this returns false, so no item counts as a match.
        return Frame.ItemFilter?.Invoke(search, item) ?? false;
    }

    private void OnFramePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(Frame.Items):
                UpdateItems();
                break;
            case nameof(Frame.Text):
            // Both names lead to UpdateText, which copies Frame.Text into the box.
            case nameof(Frame.DisplayText):
                UpdateText();
                break;
            case nameof(Frame.MaxLength):
                UpdateMaxLength();
                break;
            case nameof(Frame.Hint):
            case nameof(Frame.DisplayHint):
                UpdateHint();
                break;
            case nameof(Frame.Active):
                UpdateFocus();
                break;
            case nameof(Frame.SelectedItemIndex):
                UpdateSelectedItem();
                break;
        }
    }

    private void UpdateItems()
    {
        View.ItemsSource = Frame.Items;
        if (Frame.SelectedItemIndex < 0)
        {
            View.SelectedItem = null;
            return;
        }

        // A non-negative SelectedItemIndex must lie within Items, because ElementAt fetches the
        // item by position.
        View.SelectedItem = Frame.Items.ElementAt(Frame.SelectedItemIndex);
    }

    private void UpdateSelectedItem(object? sender, SelectionChangedEventArgs e)
    {
        // Returns early when the box already shows the frame's item, for example index 0 with the
        // first item selected, so the index isn't rewritten.
        if (Frame.SelectedItemIndex >= 0 && Equals(View.SelectedItem, Frame.Items.ElementAt(Frame.SelectedItemIndex)))
        {
            return;
        }

        // Otherwise the index is looked up in Items, and it becomes -1 when Items is null.
        Frame.SelectedItemIndex = Frame.Items?.IndexOf(View.SelectedItem) ?? -1;
    }

    private void UpdateSelectedItem()
    {
        if (Frame.SelectedItemIndex < 0)
        {
            View.SelectedItem = null;
            return;
        }

        View.SelectedItem = Frame.Items.ElementAt(Frame.SelectedItemIndex);
    }

    private void UpdateHint()
    {
        View.Watermark = Frame.DisplayHint;
    }

    private void UpdateText()
    {
        if (View.Text == Frame.Text)
        {
            return;
        }

        View.Text = Frame.Text;
    }

    private void UpdateMaxLength()
    {
        if (View.MaxLength == Frame.MaxLength)
        {
            return;
        }

        View.MaxLength = Frame.MaxLength;
    }

    private void UpdateFocus()
    {
        // Focus is pulled into the box only when the frame is visible, enabled and active, and
        // only if focus isn't already inside it.
        if (!Frame.IsVisible() || !Frame.IsEnabled() || !Frame.Active)
        {
            return;
        }

        if (!View.IsKeyboardFocusWithin)
        {
            View.Focus();
        }
    }

    private void OnFocusChanged()
    {
        // The drop-down opens on activation only while nothing is selected yet.
        if (Frame.Active && View.SelectedItem == null)
        {
            View.IsDropDownOpen = true;
        }
    }

    private void OnViewTextChanged(object? sender, TextChangedEventArgs e)
    {
        if (!Frame.Active)
        {
            return;
        }

        Frame.Text = View.Text;
    }
}
