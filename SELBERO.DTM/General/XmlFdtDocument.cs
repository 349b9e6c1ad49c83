using System.Xml;

namespace SELBERO.DTM.General
{
    /// <summary>
    /// XML document of FDT data whose XPath queries know the prefixes "x" (the namespace of the
    /// document element), "fdt" (FDT data types) and the one given to the constructor.
    /// </summary>
    public class XmlFdtDocument : XmlDocument
    {
        public const string CFDT_DATATYPES = "x-schema:FDTDataTypesSchema.xml";

        private readonly string m_Prefix;
        private readonly string m_SchemaUri;
        private XmlNamespaceManager m_Namespaces;

        public XmlFdtDocument()
            : this(null, null)
        {
        }

        public XmlFdtDocument(string prefix, string schemaUri)
        {
            m_Prefix = prefix;
            m_SchemaUri = schemaUri;
        }

        public override void LoadXml(string xml)
        {
            base.LoadXml(xml);
            m_Namespaces = new XmlNamespaceManager(NameTable);
            m_Namespaces.AddNamespace("x", DocumentElement.NamespaceURI);
            m_Namespaces.AddNamespace("fdt", CFDT_DATATYPES);
            if (m_Prefix != null)
            {
                m_Namespaces.AddNamespace(m_Prefix, m_SchemaUri);
            }
        }

        public new XmlNodeList SelectNodes(string xpath)
        {
            return SelectNodes(xpath, m_Namespaces);
        }

        public new XmlNode SelectSingleNode(string xpath)
        {
            return SelectSingleNode(xpath, m_Namespaces);
        }

        /// <summary>
        /// Evaluates the XPath from the context node.
        /// </summary>
        public XmlNode SelectSingleNode(string xpath, XmlNode context)
        {
            return context.SelectSingleNode(xpath, m_Namespaces);
        }

        /// <summary>
        /// Value of the attribute; a "fdt:" name means the FDT data types namespace.
        /// </summary>
        public static string GetAttributeValue(XmlElement element, string name, string defaultValue)
        {
            XmlAttribute attribute = name.StartsWith("fdt:")
                ? element.GetAttributeNode(name.Substring(4), CFDT_DATATYPES)
                : element.GetAttributeNode(name);
            return attribute == null ? defaultValue : attribute.Value;
        }
    }
}
