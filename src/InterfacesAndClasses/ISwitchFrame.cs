namespace SolmeTix
{
    /// <summary>
    /// Checked is nullable, so a third, unset value exists beside on and off.
    /// </summary>
    public interface ISwitchFrame : IFrame
    {
        string OnText { get; }
        string DisplayOnText { get; }
        string OffText { get; }
        string DisplayOffText { get; }
        bool TranslationEnabled { get; set; }
        /// <summary>
        /// Refreshes DisplayOnText and DisplayOffText, the shown forms of OnText and OffText.
        /// </summary>
        void UpdateDisplayText();
        /// <summary>
        /// Value is checked.
        /// </summary>
        bool? Checked { get; set; }
        /// <summary>
        /// Start checking process.
        /// </summary>
        void StartChecking();
        /// <summary>
        /// Check is finished. Call this method when process is finished in child thread.
        /// </summary>
        void FinishChecking(bool success);
        /// <summary>
        /// Start unchecking process.
        /// </summary>
        void StartUnchecking();
        /// <summary>
        /// Unchecking is finished. Call this method when process is finished in child thread.
        /// </summary>
        void FinishUnchecking(bool success);
        /// <summary>
        /// Check current checking state.
        /// </summary>
        SwitchCheckState CheckState { get; set; }
        /// <summary>
        /// Is check/uncheck should be called finish by yourself? If false - FinishChecking and FinishUnchecking will be called automatically.
        /// </summary>
        bool ExtendedBehaviorEnabled { get; }
    }

    public enum SwitchCheckState
    {
        Checked,
        Unchecked,
        /// <summary>
        /// The two in-progress states span the time between a Start call and its Finish call.
        /// </summary>
        CheckInProgress,
        UncheckInProgress,
    }
}
