/*
 * Tracks which frame each view is bound to and which controllers joined that binding. Bind builds
 * a new set of controllers from the container's factories, and each controller decides through
 * TryBind whether it applies. Unbind takes the set apart in reverse order. Views are keyed by
 * reference, so a view holds at most one frame at a time, while one frame can back many views.
 */
namespace SolmeTix
{
    public interface IBinding
    {
        object View { get; }
        object Frame { get; }
    }

    public interface IBindingManager
    {
        void Bind(object view, object frame);
        void Unbind(object view);
        IBinding GetViewBinding(object view);
        IEnumerable<IBinding> GetFrameBindings(object frame);
    }

    /// <summary>
    /// What the binding manager sees of a controller: it binds when the view and frame types match and CanBind holds.
    /// </summary>
    public interface IController
    {
        bool TryBind(object view, object frame);
        bool NeedUnbind { get; }
        void Unbind();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RunsAfterAllAttribute : Attribute
    {
    }

    public class BindingManager : IBindingManager
    {
        /// <summary>
        /// Views are compared by reference, so two views whose Equals says they match still get
        /// separate bindings.
        /// </summary>
        private readonly Dictionary<object, Binding> _bindings = new(ReferenceEqualityComparer.Instance);

        public void Bind(object view, object frame)
        {
            if (_bindings.TryGetValue(view, out var current))
            {
                // Binding the same frame instance again changes nothing. A different frame first
                // unbinds the controllers of the old one.
                if (ReferenceEquals(current.Frame, frame)) return;
                Unbind(view);
            }

            var binding = new Binding(view, frame);
            _bindings[view] = binding;
            // Each Bind creates new controller instances. OrderBy is a stable sort with false
            // before true, so registration order is kept and only [RunsAfterAll] types move to the
            // end. For example, registering Late, first and last in that order gives first, last,
            // Late.
            var controllers = Container.Controllers.Select(factory => factory())
                .OrderBy(x => x.GetType().IsDefined(typeof(RunsAfterAllAttribute), true))
                .ToList();
            foreach (var controller in controllers)
            {
                if (controller.TryBind(view, frame))
                {
                    // Only controllers whose TryBind returned true are kept, so a refusing
                    // controller is never asked to unbind.
                    binding.Controllers.Add(controller);
                }
            }
        }

        public void Unbind(object view)
        {
            if (!_bindings.Remove(view, out var binding)) return;
            // Walking backwards makes the last controller bound the first one unbound. A
            // controller whose NeedUnbind is false is skipped but still removed with the binding.
            for (var i = binding.Controllers.Count - 1; i >= 0; i--)
            {
                if (binding.Controllers[i].NeedUnbind)
                {
                    binding.Controllers[i].Unbind();
                }
            }
        }

        public IBinding GetViewBinding(object view)
        {
            return _bindings.GetValueOrDefault(view);
        }

        public IEnumerable<IBinding> GetFrameBindings(object frame)
        {
            // ToArray takes a snapshot, so callers can bind or unbind views while looping over the
            // result.
            return _bindings.Values.Where(x => ReferenceEquals(x.Frame, frame)).ToArray();
        }

        private class Binding : IBinding
        {
            public Binding(object view, object frame)
            {
                View = view;
                Frame = frame;
            }

            public object View { get; }
            public object Frame { get; }
            public List<IController> Controllers { get; } = new();
        }
    }
}
