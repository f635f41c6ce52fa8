/*
 * Root control type that every list item template built for an ItemsControl list must produce.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace SolmeTix.Platform
{
    public class ItemsControlItem : Grid
    {
    }
}
