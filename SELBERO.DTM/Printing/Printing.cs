/*
 * Writes a tree of print nodes as indented text. Printing starts with Print on the root node,
 * which is given a BaseBo that supplies each node's data item and language string. A PrintMenu
 * writes its heading, then each sub node in the order added. A PrintVariable writes one "label:
 * value" line, and can swap a raw value for its text from an enum items variable.
 */
using System.Collections.Generic;
using System.Text;
using CWBaseDefinitions;
using CWGenericBase;
using SELBERO.DTM.BusinessObject;

namespace SELBERO.DTM.Printing
{
    /// <summary>
    /// A node of the DTM's print tree, named by a VAR name.
    /// </summary>
    public abstract class PrintNode
    {
        protected PrintNode(CWTracer tracer, string name)
        {
            Tracer = tracer;
            Name = name;
        }

        public CWTracer Tracer { get; private set; }

        public string Name { get; private set; }

        internal abstract void Print(BaseBo bo, StringBuilder text, string indent);
    }

    /// <summary>
    /// A heading with sub nodes.
    /// </summary>
    public class PrintMenu : PrintNode
    {
        private readonly List<PrintNode> m_Nodes = new List<PrintNode>();

        public PrintMenu(CWTracer tracer, string name)
            : base(tracer, name)
        {
        }

        public void AddSubNode(PrintNode node)
        {
            m_Nodes.Add(node);
        }

        internal override void Print(BaseBo bo, StringBuilder text, string indent)
        {
            // The heading comes before its sub nodes, and each level adds two spaces, so depth
            // sets the indent. For example, with a root printed at "", a variable two menus down
            // gets four spaces.
            text.Append(indent).AppendLine(bo.GetLangString(Name, Name));
            foreach (PrintNode node in m_Nodes)
            {
                node.Print(bo, text, indent + "  ");
            }
        }
    }

    public class PrintRootMenu : PrintMenu
    {
        public PrintRootMenu(CWTracer tracer, string name)
            : base(tracer, name)
        {
        }
    }

    /// <summary>
    /// Prints a data item as "label: value"; with an enum item variable ("value=text|...") the
    /// value's text is printed.
    /// </summary>
    public class PrintVariable : PrintNode
    {
        private readonly string m_EnumItemsVariable;

        public PrintVariable(CWTracer tracer, string name)
            : this(tracer, name, null)
        {
        }

        public PrintVariable(CWTracer tracer, string name, string enumItemsVariable)
            : base(tracer, name)
        {
            m_EnumItemsVariable = enumItemsVariable;
        }

        /// <summary>
        /// Of the extra arguments of this and the following overloads (dataset, label, bold,
        /// converter), none is stored. Only the name and the enum items variable decide what is
        /// printed.
        /// </summary>
        public PrintVariable(CWTracer tracer, string name, DATASET dataset)
            : this(tracer, name, null)
        {
        }

        public PrintVariable(CWTracer tracer, string name, string label, bool bold, object converter)
            : this(tracer, name, null)
        {
        }

        public PrintVariable(CWTracer tracer, string name, string label, bool bold, object converter, string enumItemsVariable)
            : this(tracer, name, enumItemsVariable)
        {
        }

        public PrintVariable(CWTracer tracer, string name, DATASET dataset, string label, bool bold, object converter)
            : this(tracer, name, null)
        {
        }

        internal override void Print(BaseBo bo, StringBuilder text, string indent)
        {
            string value = bo.GetDataItem(Name).ValueString;
            if (m_EnumItemsVariable != null)
            {
                // Splits the items text at '|' and takes the first item whose key exactly matches
                // the raw value. For example, "0=Off|1=On" with value "1" prints "On". When no key
                // matches, the raw value is printed.
                foreach (string item in bo.GetDataItem(m_EnumItemsVariable).ValueString.Split('|'))
                {
                    // An item without '=' is skipped. The text is cut at the first '=', so the
                    // text part may itself contain '='.
                    int pos = item.IndexOf('=');
                    if (pos >= 0 && item.Substring(0, pos) == value)
                    {
                        value = item.Substring(pos + 1);
                        break;
                    }
                }
            }
            text.Append(indent).Append(bo.GetLangString(Name, Name)).Append(": ").AppendLine(value);
        }
    }
}
