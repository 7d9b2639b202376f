/*
 * Reads XML attribute text without ever returning null or throwing. A missing node, attribute
 * list, attribute or value, or any exception, yields an empty string.
 */
using System.Xml;

namespace App.Icons
{
    /// <summary>
    /// Helper: ekstrak atribut XML dari XmlNode dengan aman.
    /// </summary>
    internal static class XmlAttributeReader
    {
        public static string GetAttributeValue(XmlNode node, string attributeName)
        {
            try
            {
                if (node == null || node.Attributes == null) return string.Empty;
                XmlAttribute attribute = node.Attributes[attributeName];
                if (attribute == null || attribute.Value == null) return string.Empty;
                return attribute.Value;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Reads the Value of the attribute's first child node rather than the attribute's own
        /// Value, and returns empty when the attribute has no child.
        /// </summary>
        public static string GetAttributeFirstChildText(XmlNode node, string attributeName)
        {
            try
            {
                if (node == null || node.Attributes == null) return string.Empty;
                XmlAttribute attribute = node.Attributes[attributeName];
                if (attribute == null || attribute.FirstChild == null || attribute.FirstChild.Value == null) return string.Empty;
                return attribute.FirstChild.Value;
            }
            catch { return string.Empty; }
        }
    }
}
