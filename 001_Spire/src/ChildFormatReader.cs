/*
 * Holds one TimeNodeSerializer child and moves it between XML and memory. ReadXml builds the child
 * from an overrideClrMapping element and skips every other child element. CreateChildFormat
 * supplies an empty child instead. WriteXml wraps the child in a start and end element named by
 * its arguments.
 */
using System.Runtime.CompilerServices;
using System.Xml;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Reads and writes an element that wraps a single timing node.
/// </summary>
internal partial class ChildFormatReader : ElementReaderBase
{
        protected override void ReadXml(XmlReader A_0)
        {
            bool flag = false;
            string localName = A_0.LocalName;
            this.ReadAttributes(A_0);
            if (A_0.IsEmptyElement)
            {
                return;
            }
            // After Skip the reader already sits on the node following the skipped element, so
            // flag makes the next pass examine that node instead of calling Read, which would step
            // over it; at end of input the condition falls to Read, which returns false.
            while ((flag && !A_0.EOF) || A_0.Read())
            {
                if (A_0.NodeType == XmlNodeType.EndElement && A_0.LocalName == localName)
                {
                    break;
                }
                flag = false;
                if (A_0.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (A_0.LocalName == "overrideClrMapping")
                {
                    // A repeated overrideClrMapping element replaces the object read before it, so
                    // only the last one is kept.
                    this.childFormat = new TimeNodeSerializer(A_0);
                }
                else
                {
                    A_0.Skip();
                    flag = true;
                }
            }
        }

        private void ReadAttributes(XmlReader A_0)
        {
        }

        public ChildFormatReader(XmlReader A_0) : base(A_0)
        {
        }

        public ChildFormatReader()
        {
        }

        protected override void ResetState()
        {
        }

        protected override void CreateChildren()
        {
        }

        protected override void CreateChildFormat()
        {
            this.childFormat = new TimeNodeSerializer();
        }

        public override void WriteXml(string A_0, XmlWriter A_1, string A_2)
        {
            // A_0 is the prefix and A_2 the local name; the namespace argument is null.
            A_1.WriteStartElement(A_0, A_2, null);
            // childFormat is written without a null check, so it must have been read or created by
            // CreateChildFormat first.
            this.childFormat.WriteElement("a", A_1, "a");
            A_1.WriteEndElement();
        }

    public TimeNodeSerializer ChildFormat()
        {
            return this.childFormat;
        }
}
