/*
 * Bindable state for an on/off switch: two labels with display copies that are translated when
 * translation is on, and a four-value check state that includes in-progress phases. StartChecking
 * and StartUnchecking move the state into a pending phase. FinishChecking and FinishUnchecking
 * then settle it, and a failure settles on the side the switch was leaving. Checked is derived
 * from CheckState, so every change to CheckState also raises Checked.
 */
namespace SolmeTix
{
    public class SwitchFrame : Frame, ISwitchFrame
    {

        private string _onText;
        public string OnText
        {
            get => _onText;
            set
            {
                if (_onText == value) return;
                _onText = value;
                FirePropertyChanged("OnText");
                // This notification is raised before UpdateDisplayText recomputes the display
                // copy. That method raises it a second time only if the value actually changes.
                FirePropertyChanged(nameof(DisplayOnText));
                UpdateDisplayText();
            }
        }

        public string DisplayOnText { get; private set; }

        private string _offText;
        public string OffText
        {
            get => _offText;
            set
            {
                if (_offText == value) return;
                _offText = value;
                FirePropertyChanged("OffText");
                FirePropertyChanged(nameof(DisplayOffText));
                UpdateDisplayText();
            }
        }

        public string DisplayOffText { get; private set; }

        private bool _translationEnabled  = Language.TranslationEnabled;
        public bool TranslationEnabled
        {
            get => _translationEnabled;
            set
            {
                if (_translationEnabled == value) return;
                _translationEnabled = value;
                UpdateDisplayText();
                FirePropertyChanged("TranslationEnabled");
            }
        }

        public void StartChecking()
        {
            CheckState = SwitchCheckState.CheckInProgress;
        }

        public void FinishChecking(bool success)
        {
            // A failed check ends Unchecked, which is the side the switch was leaving.
            CheckState = success ? SwitchCheckState.Checked : SwitchCheckState.Unchecked;
        }

        public void StartUnchecking()
        {
            CheckState = SwitchCheckState.UncheckInProgress;
        }

        public void FinishUnchecking(bool success)
        {
            // A failed uncheck returns the switch to Checked.
            CheckState = success ? SwitchCheckState.Unchecked : SwitchCheckState.Checked;
        }
        private SwitchCheckState _checkState;
        public SwitchCheckState CheckState
        {
            get => _checkState;
            set
            {
                if (_checkState == value) return;
                _checkState = value;
                FirePropertyChanged("CheckState");
                FirePropertyChanged("Checked");
            }
        }


        private bool _extendedBehaviorEnabled;
        public bool ExtendedBehaviorEnabled
        {
            get => _extendedBehaviorEnabled;
            set
            {
                if (_extendedBehaviorEnabled == value) return;
                _extendedBehaviorEnabled = value;
                FirePropertyChanged("ExtendedBehaviorEnabled");
            }
        }

        /// <summary>
        /// Each label is translated separately while translation is enabled, and null labels stay
        /// null. Each display copy is notified only when its own value changed.
        /// </summary>
        public void UpdateDisplayText()
        {
            var onText = _onText;
            var offText = _offText;
            if (TranslationEnabled)
            {
                onText = onText == null ? null : Language.Translate(onText);
                offText = offText == null ? null : Language.Translate(offText);
            }

            if (DisplayOnText != onText)
            {
                DisplayOnText = onText;
                FirePropertyChanged("DisplayOnText");
            }
            if (DisplayOffText != offText)
            {
                DisplayOffText = offText;
                FirePropertyChanged("DisplayOffText");
            }
        }

        public bool? Checked
        {
            // Reads true for Checked and CheckInProgress, so a pending check already shows as on,
            // while UncheckInProgress reads false.
            get => _checkState == SwitchCheckState.Checked ||
                   _checkState == SwitchCheckState.CheckInProgress;
            set
            {
                // Null counts as false. The setter writes the field directly, so only Checked is
                // raised and CheckState listeners are not told.
                _checkState = value.GetValueOrDefault()
                    ? SwitchCheckState.Checked
                    : SwitchCheckState.Unchecked;
                FirePropertyChanged("Checked");
            }
        }

        public override string ToString()
        {
            return $"[CheckBoxFrame: OnText={OnText}, OffText={OffText}, Checked={Checked}]";
        }
    }
}
