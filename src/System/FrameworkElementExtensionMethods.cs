/*
 * Extension methods that let any Avalonia StyledElement be bound, unbound or queried through
 * FrameBinder, plus a recursive unbind over the logical tree.
 */
using Avalonia;
using Avalonia.LogicalTree;
using SolmeTix.AvaloniaUI.Presentation;

namespace System
{
    public static class FrameworkElementExtensionMethods
    {
        public static void BindFrame(this StyledElement element, object viewModel)
        {
            FrameBinder.Bind(element, viewModel);
        }

        public static void UnbindFrame(this StyledElement element)
        {
            FrameBinder.Unbind(element);
        }

        public static bool IsBinded(this StyledElement element)
        {
            return FrameBinder.IsViewBinded(element);
        }

        public static object GetBindedFrame(this StyledElement element)
        {
            return FrameBinder.GetBindedFrame(element);
        }

        /// <summary>
        /// Recurses into the logical children depth-first and unbinds each descendant before the
        /// element itself, so the deepest elements are released first.
        /// </summary>
        public static void UnbindFrameWithChildren(this ILogical element)
        {
            foreach (var child in element.GetLogicalChildren())
            {
                child.UnbindFrameWithChildren();
            }
            
            FrameBinder.Unbind(element);
        }
    }
}
