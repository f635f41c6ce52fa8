/*
 * Service contracts that framework code resolves from the container, plus the static Language
 * state. TranslationEnabled and CurrentCulture each raise their change event only when the value
 * actually changes. Translate returns the input text unchanged when no ILanguageService is
 * registered.
 */
using System.Globalization;

namespace SolmeTix
{
    public interface IMainThreadDispatcher
    {
        bool IsMainThread { get; }
        void BeginInvoke(Action action);
    }

    public interface ILogService
    {
        void Log(string message);
    }

    public interface ITimerFactory
    {
        /// <summary>
        /// Runs tick on the UI thread every interval, until the result is disposed.
        /// </summary>
        IDisposable Start(TimeSpan interval, Action tick);
    }

    /// <summary>
    /// The language package: the app registers it.
    /// </summary>
    public interface ILanguageService
    {
        string Translate(string text, CultureInfo culture);
    }

    public static class Language
    {
        private static bool _translationEnabled = true;
        /// <summary>
        /// Starts from the UI culture of the thread that first touches Language.
        /// </summary>
        private static CultureInfo _currentCulture = CultureInfo.CurrentUICulture;

        public static event Action<bool> TranslationEnabledChanged;
        public static event Action<CultureInfo> CurrentCultureChanged;

        public static bool TranslationEnabled
        {
            get => _translationEnabled;
            set
            {
                if (_translationEnabled == value) return;
                _translationEnabled = value;
                TranslationEnabledChanged?.Invoke(value);
            }
        }

        public static CultureInfo CurrentCulture
        {
            get => _currentCulture;
            set
            {
                // The static Equals also handles null on either side, so assigning an equal
                // culture raises no event.
                if (Equals(_currentCulture, value)) return;
                _currentCulture = value;
                CurrentCultureChanged?.Invoke(value);
            }
        }

        public static string Translate(string text)
        {
            // The HasEntry check means a composition without a language service shows the original
            // text.
            return Container.HasEntry<ILanguageService>()
                ? Service<ILanguageService>.GetInstance().Translate(text, CurrentCulture)
                : text;
        }
    }
}
