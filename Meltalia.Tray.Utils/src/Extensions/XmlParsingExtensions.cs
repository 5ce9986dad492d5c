/*
 * Reads required and optional elements and attributes from LINQ to XML trees. The required lookups
 * wrap the Option-returning ones and turn absence into an XmlException naming the missing item and
 * its parent element. ParseElementOrThrow also turns any parse failure into an XmlException.
 */
namespace Meltalia.Tray.Utils.Extensions
{
    using System;
    using System.Xml;
    using System.Xml.Linq;

    using Meltalia.Tray.Utils.Options;

    public static class XmlParsingExtensions
    {
        /// <summary>
        /// Two checks: GetXElementOrThrow throws when the element is absent, then ValueOrThrow
        /// throws the missing-value message when the option built from its text is empty.
        /// </summary>
        public static string GetElementOrThrow(this XElement element, string subElement)
        {
            Func<Exception> throwException =
                () => new XmlException(string.Format("Missing value for element <{0}/> in <{1}>", subElement, element.Name));

            return element.GetXElementOrThrow(subElement).Value.AsOption().ValueOrThrow(throwException);
        }

        /// <summary>
        /// Shares GetXAttributeOrThrow's message, so an absent attribute and one whose value option
        /// is empty report the same text.
        /// </summary>
        public static string GetAttributeOrThrow(this XElement element, string attribute)
        {
            Func<Exception> throwException =
                () => new XmlException(string.Format("Missing value for attribute <{0}/> in <{1}>", attribute, element.Name));

            return element.GetXAttributeOrThrow(attribute).Value.AsOption().ValueOrThrow(throwException);
        }

        public static XAttribute GetXAttributeOrThrow(this XElement element, string attribute)
        {
            Func<Exception> throwException =
                () => new XmlException(string.Format("Missing value for attribute <{0}/> in <{1}>", attribute, element.Name));

            return element.GetOptionalAttribute(attribute).ValueOrThrow(throwException);
        }

        public static XElement GetXElementOrThrow(this XElement element, string subElement)
        {
            Func<Exception> throwException =
                () => new XmlException(string.Format("Missing <{0}/> element in <{1}>", subElement, element.Name));

            return element.GetOptionalXElement(subElement).ValueOrThrow(throwException);
        }

        public static Option<XAttribute> GetOptionalAttribute(this XElement element, string attribute)
        {
            return element.Attribute(attribute).AsOption();
        }

        public static Option<XElement> GetOptionalXElement(this XElement element, string subElement)
        {
            return element.Element(subElement).AsOption();
        }

        public static Option<string> GetOptionalElement(this XElement element, string subElement)
        {
            Option<XElement> xElement = element.Element(subElement).AsOption();

            // The return type makes Select flatten the inner option, so the result is empty when
            // the element is missing or when its text option is empty.
            return xElement.Select(el => el.Value.AsOption());
        }

        /// <summary>
        /// Example: subElement "port" with int.Parse on &lt;port&gt;abc&lt;/port&gt; throws
        /// XmlException "Invalid value for &lt;port&gt;: abc" with the FormatException as inner
        /// exception.
        /// </summary>
        public static TValue ParseElementOrThrow<TValue>(
            this XElement element,
            string subElement,
            Func<string, TValue> parseValue)
        {
            string value = element.GetElementOrThrow(subElement);
           
            return ParseOrThrow(subElement, value, parseValue);
        }

        /// <summary>
        /// Catches every exception from parseValue, so callers see only XmlException, with the
        /// cause kept as InnerException.
        /// </summary>
        private static TValue ParseOrThrow<TValue>(string element, string value, Func<string, TValue> parseValue)
        {
            try
            {
                return parseValue(value);
            }
            catch (Exception ex)
            {
                throw new XmlException("Invalid value for <" + element + ">: " + value, ex);
            }
        }

        /// <summary>
        /// XElement.Parse throws XmlException on malformed text before createDataFromXml runs.
        /// </summary>
        public static TData ParseXml<TData>(this string data, Func<XElement, TData> createDataFromXml)
        {
            return createDataFromXml(XElement.Parse(data));
        }
    }
}
