/*
 * Depth-first, pre-order searches below an Avalonia element. FindChild walks the visual tree and
 * returns the first descendant of type T. FindChildByName walks the logical tree and returns the
 * first descendant of type T whose Name matches. Both return null when nothing matches.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;

namespace System
{
    public static class VisualTreeExtensionMethods
    {
        public static T FindChild<T>(this Visual parent) where T : Visual
        {
            var children = parent.GetVisualChildren().ToArray();
            if (parent == null)
                throw new ArgumentNullException();

            var childrenCount = children.Length;
            if (childrenCount == 0)
                return null;

            for (int i = 0; i < childrenCount; i++)
            {
                var child = children[i];
                if (child != null)
                {
                    var match = child as T;
                    if (match != null)
                        return match;
                }

                // A child that is not T is searched all the way down before its next sibling, so a
                // deep match under an earlier child wins over a direct match under a later one.
                var result = child.FindChild<T>();
                if (result != null)
                    return result;
            }

            return null;
        }

        public static T FindChildByName<T>(this ILogical parent, string name) where T : Visual
        {
            var children = parent.GetLogicalChildren().ToArray();

            if (parent == null)
                throw new ArgumentNullException();

            var childrenCount = children.Length;
            if (childrenCount == 0)
                return null;

            for (int i = 0; i < childrenCount; i++)
            {
                var child = children[i];
                var visual = child as Visual;
                var match = child as T;
                if (match != null)
                {
                    // The name comparison is ordinal and case-sensitive. A T whose name differs is
                    // still searched below, so a matching descendant inside it can be returned.
                    if (visual?.Name == name)
                        return match;
                }

                var result = child.FindChildByName<T>(name);
                if (result != null)
                    return result;
            }

            return null;
        }
    }
}
