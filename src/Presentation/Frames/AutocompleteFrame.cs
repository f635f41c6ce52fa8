/*
 * Bindable state for an autocomplete input: free text clipped to MaxLength, a hint that is
 * translated when translation is enabled, and an option list with a selected index and a matching
 * value. Every setter raises change notifications only when the stored value really changes.
 * Items, SelectedItemIndex and Value are kept in step: changing the list or the index recomputes
 * the value, and setting Value searches the list and selects the matching option. DisplayText is
 * not stored; it is computed on each read from GetDisplayText.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SolmeTix.Presentation.Bindings;

namespace SolmeTix
{
    public class AutocompleteFrame<T> : Frame, IAutocompleteFrame
    {
        private string _text;
        public string Text
        {
            get => _text;
            set
            {
                // A null value skips clipping. When MaxLength is positive, longer text keeps only
                // its first MaxLength characters, so "autocomplete" with a limit of 5 becomes
                // "autoc". Zero or a negative limit means no clipping.
                if (value != null)
                {
                    if (_maxLength > 0 && value.Length > _maxLength)
                    {
                        value = value.Substring(0, _maxLength);
                    }
                }

                // The comparison runs after clipping, so text that clips down to the stored value
                // raises nothing.
                if (_text == value) return;
                _text = value;
                // DisplayText is computed from Text, so its listeners are told as well.
                FirePropertyChanged("DisplayText");
                FirePropertyChanged("Text");
            }
        }

        private string _hint;
        public string Hint
        {
            get => _hint;
            set
            {
                if (_hint == value) return;
                _hint = value;
                FirePropertyChanged("Hint");
                UpdateDisplayHint();
            }
        }

        public string DisplayHint { get; private set; }

        private int _maxLength;
        public int MaxLength
        {
            get => _maxLength;
            set
            {
                if (_maxLength == value) return;
                _maxLength = value;
                FirePropertyChanged("MaxLength");
                // Reassigning the current text applies the new limit. Lowering MaxLength to 4
                // turns a stored "abcdefgh" into "abcd" and raises the Text notifications.
                Text = _text;
            }
        }

        /// <summary>
        /// Hint is translated only while TranslationEnabled is true, and a null hint stays null.
        /// DisplayHint is notified only when the result differs from the current value.
        /// </summary>
        public void UpdateDisplayHint()
        {
            var hint = _hint;
            if (TranslationEnabled)
            {
                hint = hint == null ? null : Language.Translate(hint);
            }
            if (DisplayHint != hint)
            {
                DisplayHint = hint;
                FirePropertyChanged("DisplayHint");
            }
        }

        private bool _active;
        public bool Active
        {
            get => _active;
            set
            {
                if (_active == value) return;
                _active = value;
                FirePropertyChanged("Active");
            }
        }

        /// <summary>
        /// Starts as an empty collection, but the Items setter accepts null.
        /// </summary>
        private ObservableCollection<SelectorOption<T>> _options  = new ObservableCollection<SelectorOption<T>>();
        public ObservableCollection<SelectorOption<T>> Items
        {
            get => _options;
            set
            {
                // Assigning the same collection instance does nothing, so edits made inside the
                // existing collection never pass through this setter.
                if (ReferenceEquals(_options, value)) return;
                var previousValue = Value;
                _options = value;
                var previousIndex = _selectedItemIndex;
                // The old index survives only if it still fits the new list. With index 3 and a
                // new list of two items it becomes -1, and the value falls back to default(T).
                if (_options == null || _selectedItemIndex >= _options.Count)
                {
                    _selectedItemIndex = -1;
                }
                _value = _selectedItemIndex < 0 ? default(T) : _options[_selectedItemIndex].Value;
                FirePropertyChanged("Items");
                // Value and DisplayText are notified only when the value read from the new list
                // differs, and SelectedItemIndex only when the index moved.
                if (!ValueEquator<T>.IsEquals(previousValue, _value))
                {
                    FirePropertyChanged("Value");
                    FirePropertyChanged("DisplayText");
                }
                if (previousIndex == _selectedItemIndex) return;
                FirePropertyChanged("SelectedItemIndex");
            }
        }

        private int _selectedItemIndex = -1;
        public int SelectedItemIndex
        {
            get => _selectedItemIndex;
            set
            {
                // With no list, the value is cleared, but the index stays as it was and no
                // notification is raised.
                if (_options == null)
                {
                    _value = default(T);
                    return;
                }

                // The index is clamped into range. With three items, 7 becomes 2 and -5 becomes
                // -1. With an empty list, Count - 1 is -1, so every input ends at -1.
                if (value > (_options.Count - 1))
                {
                    value = _options.Count - 1;
                }

                if (value < 0)
                {
                    value = -1;
                }

                if (_selectedItemIndex == value) return;
                _selectedItemIndex = value;
                var items = Items;
                if (items != null)
                {
                    _value = _selectedItemIndex < 0 ? default(T) : items[_selectedItemIndex].Value;
                }
                FirePropertyChanged("SelectedItemIndex");
                FirePropertyChanged("Value");
                FirePropertyChanged("DisplayText");
            }
        }

        private T _value;
        public T Value
        {
            get => _value;
            set
            {
                // An equal value is a no-op. Otherwise the first option whose value matches is
                // selected through SelectedItemIndex, so the index and all notifications follow
                // from there. When the list is null or nothing matches,
                // ArgumentOutOfRangeException is thrown, including for default(T) when the current
                // value differs from it.
                if (ValueEquator<T>.IsEquals(Value, value)) return;

                if (_options == null)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                for (int i = 0; i < _options.Count; i++)
                {
                    if (ValueEquator<T>.IsEquals(_options[i].Value, value))
                    {
                        SelectedItemIndex = i;
                        return;
                    }
                }
                throw new ArgumentOutOfRangeException("value");
            }
        }

        private Func<T, string, string> _getDisplayText;
        public Func<T, string, string> GetDisplayText
        {
            get => _getDisplayText;
            set
            {
                _getDisplayText = value;
                FirePropertyChanged("DisplayText");
            }
        }

        private string DefaultGetDisplayText(T value)
        {
            return value?.ToString();
        }

        /// <summary>
        /// Returns null until GetDisplayText is set. When it is set, the delegate receives the
        /// current value and the typed text.
        /// </summary>
        public string DisplayText
        {
            get
            {
                return GetDisplayText?.Invoke(Value, Text);
            }
        }

        public bool CurrentValueIsSelected { get; } = false;

        /// <summary>
        /// Returns null when Items is null. An index outside the collection throws from the
        /// collection's indexer.
        /// </summary>
        ISelectorOption ISelectorFrame.GetItemAtIndex(int index)
        {
            return Items?[index];
        }

        IEnumerable<ISelectorOption> ISelectorFrame.Items
        {
            get
            {
                return Items?.Cast<ISelectorOption>();
            }
        }

        int ISelectorFrame.ItemsCount => Items?.Count ?? 0;

        /// <summary>
        /// The starting value is read from the global Language setting when the frame is
        /// constructed.
        /// </summary>
        private bool _translationEnabled = Language.TranslationEnabled;

        private Func<string, Object, bool> _itemFilter;
        public Func<string, Object, bool> ItemFilter
        {
            get => _itemFilter;
            set
            {
                _itemFilter = value;
                FirePropertyChanged("ItemFilter");
            }
        }

        public bool TranslationEnabled
        {
            get => _translationEnabled;
            set
            {
                if (_translationEnabled == value) return;
                _translationEnabled = value;
                // The hint is recomputed before TranslationEnabled itself is announced.
                UpdateDisplayHint();
                FirePropertyChanged("TranslationEnabled");
            }
        }
        
        public void UpdateDisplayText()
        {
        }

        private bool _focused;
        public bool Focused
        {
            get => _focused;
            set
            {
                if (value == _focused)
                    return;

                _focused = value;
                FirePropertyChanged("Focused");
            }
        }

        public InputType InputType { get; set; }
        public EditorRequestType ReturnKeyType { get; set; }
        /// <summary>
        /// Passes the request to ActionRequested subscribers and does nothing when there are none.
        /// </summary>
        public void RequestEditorAction(EditorRequestType request)
        {
            ActionRequested?.Invoke(request);
        }

        public event Action<EditorRequestType> ActionRequested;
        public bool DoneToolbarRequired { get; set; }
        public string DoneToolbarButtonName { get; set; }

        public override string ToString()
        {
            return $"[AutocompleteFrame: Text={Text}, DisplayText={DisplayText}]";
        }
    }
}
