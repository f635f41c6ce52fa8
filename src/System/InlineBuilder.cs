/*
 * Splits text on double-asterisk markers into Avalonia Run inlines that copy the given TextBlock's
 * size, family, weight and brush, with the text between each pair of markers made bold.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;


namespace System
{
    public static class InlineBuilder
    {
        public static IEnumerable<Inline> MarkdownInlineBuilder(TextBlock view, string input)
        {
            var inlines = new List<Inline>();

            // Null or empty input yields an empty list rather than a single empty run.
            if (string.IsNullOrEmpty(input))
                return inlines;

            // Each pass emits the plain text up to the next marker, then the bold text up to the
            // closing marker, and moves start past that marker. For example, "a **b** c" gives "a
            // ", a bold "b", then " c".
            int start = 0;
            while (start < input.Length)
            {
                int boldStart = input.IndexOf("**", start, StringComparison.Ordinal);

                if (boldStart == -1)
                {
                    inlines.Add(new Run
                    {
                        Text = input.Substring(start),
                        FontSize = view.FontSize,
                        FontFamily = view.FontFamily,
                        FontWeight = view.FontWeight,
                        Foreground = view.Foreground
                    });
                    break;
                }

                if (boldStart > start)
                {
                    inlines.Add(new Run
                    {
                        Text = input.Substring(start, boldStart - start),
                        FontSize = view.FontSize,
                        FontFamily = view.FontFamily,
                        FontWeight = view.FontWeight,
                        Foreground = view.Foreground
                    });
                }

                int boldEnd = input.IndexOf("**", boldStart + 2, StringComparison.Ordinal);

                // An opening marker with no partner is kept as plain text, asterisks included, so
                // "x **y" gives "x " and "**y".
                if (boldEnd == -1)
                {
                    inlines.Add(new Run
                    {
                        Text = input.Substring(boldStart),
                        FontSize = view.FontSize,
                        FontFamily = view.FontFamily,
                        FontWeight = view.FontWeight,
                        Foreground = view.Foreground
                    });
                    break;
                }

                // The bold family is looked up again for each bold segment. When the resource is
                // missing or is not a FontFamily, the TextBlock's own family is used.
                Application.Current.TryGetResource("OpenSansBold", out var boldFontFamily);
                var resource = boldFontFamily as FontFamily;

                // Adjacent markers, as in "****", produce a bold run with empty text.
                string boldText = input.Substring(boldStart + 2, boldEnd - (boldStart + 2));
                inlines.Add(new Run
                {
                    Text = boldText,
                    FontWeight = FontWeight.Bold,
                    FontSize = view.FontSize,
                    FontFamily = resource == null ? view.FontFamily : resource,
                    Foreground = view.Foreground
                });

                start = boldEnd + 2;
            }

            return inlines;
        }
    }
}
