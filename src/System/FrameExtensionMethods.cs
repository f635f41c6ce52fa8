/*
 * Extensions placed in the System namespace, so they are in scope wherever System is imported.
 * They cover frame state checks, feature lookup, Foreach and a non-generic IndexOf.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolmeTix;

namespace System
{
    public static class FrameExtensionMethods
    {
        /// <summary>
        /// Disabled still counts as visible; only Hidden hides a frame.
        /// </summary>
        public static bool IsVisible(this IFrame frame) => frame.State != FrameState.Hidden;

        public static bool IsEnabled(this IFrame frame) => frame.State == FrameState.Enabled;

        /// <summary>
        /// The frame itself if it is a T, else its first feature that is a T.
        /// </summary>
        public static T As<T>(this IFrame frame) where T : class => frame as T ?? frame.Features.OfType<T>().FirstOrDefault();

        public static bool Is<T>(this IFrame frame) where T : class => frame.As<T>() != null;

        public static IVirtuallyScrollable AsVirtuallyScrollable(this IListFrame frame) => frame.As<IVirtuallyScrollable>();

        public static void Foreach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        public static int IndexOf(this IEnumerable items, object item)
        {
            var index = 0;
            foreach (var x in items)
            {
                // Uses object.Equals, so matching is by value and null matches null. The first
                // match wins; for example, ("a", "b") searched for "b" gives 1, and a missing item
                // gives -1.
                if (Equals(x, item)) return index;
                index++;
            }
            return -1;
        }
    }
}
