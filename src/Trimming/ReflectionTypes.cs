namespace SolmeTix.Trimming
{
    /// <summary>
    /// Types that are reached by reflection, kept so that trimming does not remove them.
    /// </summary>
    public static class ReflectionTypes
    {
        private static readonly HashSet<Type> _types = new();

        public static IReadOnlyCollection<Type> Types => _types;

        public static void Register(Type type)
        {
            // Registering a type twice keeps a single entry, since the set ignores duplicates.
            _types.Add(type);
        }
    }
}
