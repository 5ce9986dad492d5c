/*
 * Lets a binding supply a TextBlock's inlines: setting the attached Inlines property runs
 * OnInlinesChanged, which replaces the TextBlock's content with the new sequence.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Meltalia.Tray.Publication.Converters
{
    /// <summary>
    /// TextBlock.Inlines cannot be bound; this attached property copies the inlines produced by
    /// LinkAwareTextToInlinesConverter into it.
    /// </summary>
    public static class TextBlockInlines
    {
        public static readonly DependencyProperty InlinesProperty =
            DependencyProperty.RegisterAttached("Inlines", typeof(IEnumerable<Inline>), typeof(TextBlockInlines),
                                                new PropertyMetadata(null, OnInlinesChanged));

        public static IEnumerable<Inline> GetInlines(DependencyObject element) => (IEnumerable<Inline>)element.GetValue(InlinesProperty);

        public static void SetInlines(DependencyObject element, IEnumerable<Inline> value) => element.SetValue(InlinesProperty, value);

        private static void OnInlinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a TextBlock are ignored.
            if (d is TextBlock textBlock)
            {
                // Clearing first makes a new value replace the old inlines instead of adding to
                // them, so a null value leaves the TextBlock empty.
                textBlock.Inlines.Clear();
                if (e.NewValue is IEnumerable<Inline> inlines)
                {
                    // The sequence is read only once here, so later changes to it show only after
                    // the property is set again.
                    textBlock.Inlines.AddRange(inlines);
                }
            }
        }
    }
}
