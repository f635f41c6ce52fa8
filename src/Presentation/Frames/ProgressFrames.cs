/*
 * Holds simple frames for progress, indicators and images. Each one stores a value and raises
 * PropertyChanged under the property's name only when the new value differs from the stored one.
 * None of these classes calls another, and they share no state beyond what Frame provides.
 */
namespace SolmeTix
{
    public class ProgressBarFrame : Frame, IProgressBarFrame
    {
        private double _minValue;
        public double MinValue
        {
            get => _minValue;
            set
            {
                if (_minValue == value) return;
                _minValue = value;
                FirePropertyChanged("MinValue");
            }
        }

        /// <summary>
        /// The range starts at 0 to 100 with Value 0; the setters store whatever they receive
        /// without checking Value against the range.
        /// </summary>
        private double _maxValue = 100;
        public double MaxValue
        {
            get => _maxValue;
            set
            {
                if (_maxValue == value) return;
                _maxValue = value;
                FirePropertyChanged("MaxValue");
            }
        }

        private double _value;
        public double Value
        {
            get => _value;
            set
            {
                // Under double ==, NaN never equals itself, so assigning NaN raises the event
                // every time.
                if (_value == value) return;
                _value = value;
                FirePropertyChanged("Value");
            }
        }
    }

    public class ProgressIndicatorFrame : Frame, IProgressIndicatorFrame
    {
        private bool _isIndeterminate;
        public bool IsIndeterminate
        {
            get => _isIndeterminate;
            set
            {
                if (_isIndeterminate == value) return;
                _isIndeterminate = value;
                FirePropertyChanged("IsIndeterminate");
            }
        }
    }

    public class IndicatorFrame : Frame
    {
        private bool _exists;
        public bool Exists
        {
            get => _exists;
            set
            {
                if (_exists == value) return;
                _exists = value;
                FirePropertyChanged("Exists");
            }
        }
    }

    public class UriImageFrame : Frame, IUriImageFrame
    {
        private string _uri;
        public string Uri
        {
            get => _uri;
            set
            {
                if (_uri == value) return;
                _uri = value;
                FirePropertyChanged("Uri");
            }
        }

        /// <summary>
        /// Hands out the Uri string itself as the image source.
        /// </summary>
        public object Source => _uri;
    }
}
