/*
 * Provides the common base for frames: a state value that raises PropertyChanged only when it
 * changes, a feature list, and the notification helper that subclasses call from their setters.
 * Alongside it sit a generic equality helper built on the default comparer and a value/label pair
 * for selector options.
 */
using System.ComponentModel;

namespace SolmeTix
{
    public abstract class Frame : IFrame
    {
        private FrameState _state;
        public FrameState State
        {
            get => _state;
            set
            {
                if (_state == value) return;
                _state = value;
                FirePropertyChanged("State");
            }
        }

        /// <summary>
        /// Get-only, so features are added to the existing list, as the collection initializers in
        /// callers do.
        /// </summary>
        public IList<object> Features { get; } = new List<object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class ValueEquator<T>
    {
        public static bool IsEquals(T a, T b) => EqualityComparer<T>.Default.Equals(a, b);
    }

    public class SelectorOption<T> : ISelectorOption
    {
        public SelectorOption(T value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public T Value { get; }
        public string DisplayText { get; }

        public override string ToString() => DisplayText;
    }
}
