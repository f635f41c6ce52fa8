/*
 * Declares a list item view model that also carries a settable position.
 */
namespace SolmeTix
{
    public interface IPositionedItemVM : IItemVM
    {
        ItemPositionEnum Position { get; set; }
    }
}
