/*
 * Turns a markup string into WPF inlines for a multi-binding. The text is parsed into elements,
 * and a visitor maps each plain text element to a Run and each link element to a Hyperlink.
 * Navigation requests from those links are forwarded to the Uri command passed as the second bound
 * value. Converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Domain.Markup;
using static System.Linq.EnumerableEx;
using TextElement = Meltalia.Tray.Domain.Markup.TextElement;

namespace Meltalia.Tray.Publication.Converters
{
    public class LinkAwareTextToInlinesConverter : IMultiValueConverter
    {
        class InlinesGeneratorVisitor : IFlowElementVisitor
        {
            public List<Inline> Inlines { get; } = new List<Inline>();

            readonly Action<Uri> openUri;

            public InlinesGeneratorVisitor(Action<Uri> openUri)
            {
                this.openUri = openUri;
            }

            public void Visit(TextElement textElement)
            {
                Inlines.Add(new Run(textElement.Text));
            }

            public void Visit(LinkElement linkElement)
            {
                var link = new Hyperlink(new Run(linkElement.Label)) { NavigateUri = linkElement.Url };
                link.RequestNavigate += (sender, args) => openUri(args.Uri);
                Inlines.Add(link);
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The `as` cast means a null first value and a non-string first value both return
            // UnsetValue instead of throwing.
            var text = values[0] as string;

            if (text == null)
                return DependencyProperty.UnsetValue;

            // The second bound value must be a DelegateCommand<Uri>, and any other type makes this
            // cast throw.
            var openUri = (DelegateCommand<Uri>) values[1];
            var visitor = new InlinesGeneratorVisitor(openUri.Execute);
            // Inlines are appended in the order the parser yields elements, so text and links keep
            // their relative positions.
            TextMarkupParser.ParseMarkup(text).ForEach(el => el.Accept(visitor));
            return visitor.Inlines;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
