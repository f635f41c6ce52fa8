/*
 * A static service locator. Compose clears all registrations and lets each module register service
 * factories and controller factories through a batch. A service instance is created on first
 * request and reused until the next Compose. BindingManager reads the controller factories in
 * registration order.
 */
namespace SolmeTix
{
    public abstract class Module
    {
        public abstract void RegisterServices(ICompositionBatch batch);
    }

    public interface ICompositionBatch
    {
        void Replace<T>(Func<T> factory);
        void RegisterController(Func<IController> factory);
    }

    public static class Container
    {
        private static readonly Dictionary<Type, Func<object>> _factories = new();
        private static readonly Dictionary<Type, object> _instances = new();
        private static readonly List<Func<IController>> _controllers = new();

        internal static IEnumerable<Func<IController>> Controllers => _controllers;

        public static void Compose(params Module[] modules)
        {
            // Clearing all three stores makes Compose repeatable, and instances from earlier
            // compositions are dropped.
            _factories.Clear();
            _instances.Clear();
            _controllers.Clear();
            var batch = new CompositionBatch();
            foreach (var module in modules)
            {
                // Modules run in the given order, so a later Replace for the same type overwrites
                // an earlier one.
                module.RegisterServices(batch);
            }
        }

        public static bool HasEntry<T>()
        {
            return _factories.ContainsKey(typeof(T));
        }

        internal static T GetInstance<T>()
        {
            // One instance per type. Asking for a type with no registered factory makes the
            // dictionary indexer throw KeyNotFoundException.
            if (!_instances.TryGetValue(typeof(T), out var instance))
            {
                instance = _factories[typeof(T)]();
                _instances[typeof(T)] = instance;
            }
            return (T)instance;
        }

        private class CompositionBatch : ICompositionBatch
        {
            public void Replace<T>(Func<T> factory)
            {
                // Wraps the typed factory so it fits the Func<object> store. The cast back to T
                // happens in GetInstance.
                _factories[typeof(T)] = () => factory();
            }

            public void RegisterController(Func<IController> factory)
            {
                _controllers.Add(factory);
            }
        }
    }

    /// <summary>
    /// A generic front for Container.GetInstance, so code outside the assembly can resolve
    /// services.
    /// </summary>
    public static class Service<T>
    {
        public static T GetInstance()
        {
            return Container.GetInstance<T>();
        }
    }

    public class CoreModule : Module
    {
        public override void RegisterServices(ICompositionBatch batch)
        {
            // The binding manager is registered as a factory, so each Compose gets a new manager
            // with no bindings.
            batch.Replace<IBindingManager>(() => new BindingManager());
        }
    }
}
