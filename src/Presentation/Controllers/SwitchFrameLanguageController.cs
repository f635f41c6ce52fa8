/*
 * Refreshes the switch frame's display text once at bind time. It refreshes it again whenever the
 * language service reports a culture change or a change to whether translation is enabled.
 */
using System.Globalization;

namespace SolmeTix.Presentation.Controllers;

public class SwitchFrameLanguageController : FrameController<ISwitchFrame>
{
    /// <summary>
    /// Language package not installed, catch proper entry;
    /// </summary>
    protected override bool CanBind => Container.HasEntry<ILanguageService>();

    protected override void Bind()
    {
        Language.CurrentCultureChanged += OnCultureChanged;
        Language.TranslationEnabledChanged += OnTranslationEnabledChanged;
        Frame.UpdateDisplayText();
    }

    private void OnTranslationEnabledChanged(bool enabled)
    {
        Frame.UpdateDisplayText();
    }

    private void OnCultureChanged(CultureInfo culture)
    {
        Frame.UpdateDisplayText();
    }

    protected override void Unbind()
    {
        // Both handlers are detached before the base implementation runs, so the frame stops
        // reacting to language changes.
        Language.CurrentCultureChanged -= OnCultureChanged;
        Language.TranslationEnabledChanged -= OnTranslationEnabledChanged;

        base.Unbind();
    }
}
