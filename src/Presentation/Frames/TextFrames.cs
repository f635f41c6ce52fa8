/*
 * Builds text-bearing frames on one base whose Text setter raises both Text and DisplayText,
 * because DisplayText just returns Text. Buttons relay Execute to Executed handlers, check boxes
 * add a nullable checked value, and the editor frame adds an active flag, a hint and a length
 * limit. The editor's Text override trims input before the base setter compares and stores it, so
 * the limit also decides which assignments raise events.
 */
namespace SolmeTix
{
    public abstract class AbstractTextFrame : Frame, ITextFrame
    {
        private string _text;
        public virtual string Text
        {
            get => _text;
            set
            {
                if (_text == value) return;
                _text = value;
                FirePropertyChanged("Text");
                FirePropertyChanged("DisplayText");
            }
        }

        public string DisplayText => Text;
    }

    public class TextFrame : AbstractTextFrame
    {
    }

    public class ButtonFrame : AbstractTextFrame, ICommandFrame
    {
        public event Action Executed;

        public void Execute()
        {
            Executed?.Invoke();
        }
    }

    public class CheckBoxFrame : AbstractTextFrame, ICheckBoxFrame
    {
        private bool? _checked;
        public bool? Checked
        {
            get => _checked;
            set
            {
                // Nullable comparison treats null and null as equal, so only moves among true,
                // false and null raise Checked.
                if (_checked == value) return;
                _checked = value;
                FirePropertyChanged("Checked");
            }
        }
    }

    public class TextEditorFrame : AbstractTextFrame, ITextEditorFrame
    {
        public override string Text
        {
            get => base.Text;
            // A MaxLength of 0 or less means no limit; with MaxLength 5, "abcdefgh" is stored as
            // "abcde".
            set => base.Text = value != null && _maxLength > 0 && value.Length > _maxLength
                ? value.Substring(0, _maxLength)
                : value;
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

        private string _hint;
        public string Hint
        {
            get => _hint;
            set
            {
                if (_hint == value) return;
                _hint = value;
                FirePropertyChanged("Hint");
                FirePropertyChanged("DisplayHint");
            }
        }

        public string DisplayHint => _hint == null ? null : Language.Translate(_hint);

        private int _maxLength;
        public int MaxLength
        {
            get => _maxLength;
            set
            {
                if (_maxLength == value) return;
                _maxLength = value;
                FirePropertyChanged("MaxLength");
                // Reassigning Text runs the override under the new limit and trims the existing
                // text. When the text already fits, the base setter sees no change and raises
                // nothing.
                Text = Text;
            }
        }
    }
}
