/*
 * Keeps a list's data source and its selected indexes, each raising PropertyChanged only on a real
 * change, and relays item clicks to ItemClicked subscribers.
 */
using System.Collections;

namespace SolmeTix
{
    public class ListFrame : Frame, IListFrame
    {
        private IEnumerable _dataSource;
        public IEnumerable DataSource
        {
            get => _dataSource;
            set
            {
                // Compares references, so assigning the same collection again after changing its
                // contents raises no event.
                if (ReferenceEquals(_dataSource, value)) return;
                _dataSource = value;
                FirePropertyChanged("DataSource");
            }
        }

        private int[] _selectedItemsIndexes = Array.Empty<int>();
        public int[] SelectedItemsIndexes
        {
            get => _selectedItemsIndexes;
            set
            {
                // Null is stored as an empty array, and SequenceEqual compares contents, so a new
                // array {1, 3} replacing {1, 3} raises nothing.
                value ??= Array.Empty<int>();
                if (_selectedItemsIndexes.SequenceEqual(value)) return;
                _selectedItemsIndexes = value;
                FirePropertyChanged("SelectedItemsIndexes");
            }
        }

        /// <summary>
        /// Walks the sequence from its start on every call, so the cost of a lookup grows with the
        /// index.
        /// </summary>
        public object GetItemAtIndex(int index) => _dataSource.Cast<object>().ElementAt(index);

        public int IndexOf(object item) => _dataSource?.IndexOf(item) ?? -1;

        public event Action<object> ItemClicked;

        public void ItemClick(object item)
        {
            ItemClicked?.Invoke(item);
        }
    }
}
