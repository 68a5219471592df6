// Replaces an outside library (Sage.Xml) that no registry serves: only what the hub control uses.
using System.Globalization;
using System.Xml;

namespace Sage.Xml
{
    public static class XmlHelper
    {
        /// <summary>
        /// Gives the attribute's value; throws an XmlException naming the attribute when the node
        /// or the attribute is missing.
        /// </summary>
        public static string GetRequiredAttribute(XmlNode node, string attributeName)
        {
            if (!AttributeExists(node, attributeName))
                throw new XmlException(string.Format(CultureInfo.CurrentCulture, "The required attribute '{0}' is missing.", attributeName));
            return node.Attributes[attributeName].Value;
        }

        public static bool AttributeExists(XmlNode node, string attributeName)
        {
            return node != null && node.Attributes != null && node.Attributes[attributeName] != null;
        }
    }
}
