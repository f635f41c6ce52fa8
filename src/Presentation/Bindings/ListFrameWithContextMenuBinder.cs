/*
 * Routes clicks on a context menu's items to the list frame by passing the menu's selected item to
 * ItemClick, and does nothing when no item is selected.
 */
using Avalonia.Controls;
using Avalonia.Styling;
using ReactiveUI;

namespace SolmeTix.Presentation.Bindings;

public class ListFrameWithContextMenuBinder : BindingController<ContextMenu, IListFrame>
{
    protected override void Bind()
    {
        // One style gives every MenuItem in the menu the same command, created once for each Bind.
        var style = new Style((x) => x.OfType<MenuItem>())
        {
            Setters = { new Setter(MenuItem.CommandProperty, ReactiveCommand.Create(OnItemClick)) },
        };

        View.Styles.Add(style);
    }

    private void OnItemClick()
    {
        if (View.SelectedItem == null)
        {
            return;
        }

        Frame.ItemClick(View.SelectedItem);
    }
}
