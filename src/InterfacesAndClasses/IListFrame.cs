using System.Collections;

namespace SolmeTix
{
    public interface IListFrame : IFrame
    {
        /// <summary>
        /// Item changes are followed only when the source implements INotifyCollectionChanged.
        /// Otherwise only a replacement, raised through PropertyChanged, is seen.
        /// </summary>
        IEnumerable DataSource { get; }
        /// <summary>
        /// Never null: null sets an empty array.
        /// </summary>
        int[] SelectedItemsIndexes { get; set; }
        /// <summary>
        /// Indexes are positions in DataSource, as used in SelectedItemsIndexes.
        /// </summary>
        object GetItemAtIndex(int index);
        int IndexOf(object item);
        void ItemClick(object item);
    }

    /// <summary>
    /// The app implements it and adds it to a list frame's Features.
    /// </summary>
    public interface IVirtuallyScrollable
    {
        bool Enabled { get; }
        /// <summary>
        /// The list box asks for another page only after this event fires, so each RequestNextPage
        /// must be followed by it.
        /// </summary>
        event Action<bool> NextPageLoaded;
        void RequestNextPage();
    }

    public interface IProgressBarFrame : IFrame
    {
        double MinValue { get; }
        double MaxValue { get; }
        double Value { get; }
    }

    public interface IProgressIndicatorFrame : IFrame
    {
        bool IsIndeterminate { get; }
    }

    public interface IUriImageFrame : IFrame
    {
        /// <summary>
        /// A file path of the image.
        /// </summary>
        string Uri { get; }
        object Source { get; }
    }
}
