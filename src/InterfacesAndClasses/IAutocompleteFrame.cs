using System;

namespace SolmeTix
{
    /// <summary>
    /// Something like combobox
    /// </summary>
    public interface IAutocompleteFrame : ISelectorFrame // combobox
    {
        /// <summary>
        /// Decides whether an item stays listed for the typed text, which may be null.
        /// </summary>
        Func<string?, object, bool> ItemFilter { get; }
    }
}
