/// <summary>
/// Holds four boolean lock flags and an extension list taken from an hf element. ReadAttributes
/// reads NoTextEdit from title, NoResize from dt, NoSelect from ftr and NoMove from sldNum, and
/// hands the element to the extension list. When no matching element is found, it calls Reset
/// instead, which clears the extensions and sets every flag to false. LoadFrom passes "hf" as both
/// the name and the namespace argument, and the element constructor simply calls LoadFrom.
/// WriteAttributes emits nothing unless at least one flag is true or extensions are present;
/// otherwise it writes the same four attributes and the extensions.
/// </summary>
internal class ShapeLockFlags {


private const string  ElementName = "hf";
		internal	 bool NoResize
		{
			get
			{
				return this.noResize;
			}
			set
			{
				this.noResize = value;
			}
		}
internal	 bool NoSelect
		{
			get
			{
				return this.noSelect;
			}
			set
			{
				this.noSelect = value;
			}
		}
internal	 bool NoTextEdit
		{
			get
			{
				return this.noTextEdit;
			}
			set
			{
				this.noTextEdit = value;
			}
		}
internal	 bool NoMove
		{
			get
			{
				return this.noMove;
			}
			set
			{
				this.noMove = value;
			}
		}
private Spire.Presentation.Drawing.ExtensionList extensions = new Spire.Presentation.Drawing.ExtensionList();
private bool noTextEdit;
private bool noSelect;
private bool noMove;
private bool noResize;
internal ShapeLockFlags()
		{
		}

internal ShapeLockFlags(ElementNode hf)
		{
			this.LoadFrom(hf);
		}
internal void LoadFrom(ElementNode node)
		{
			this.ReadAttributes(node, ShapeLockFlags.ElementName, ShapeLockFlags.ElementName);
		}
internal void ReadAttributes(ElementNode node, string name, string namespaceUri)
		{
			ElementNode xmlNode = node.bbg(name, namespaceUri);
			if (xmlNode != null)
			{
				this.noTextEdit = xmlNode.__nd4735e3a265e16eee03f5971("title", "", true);
				this.noResize = xmlNode.__nd4735e3a265e16eee03f5971("dt", "", true);
				this.noSelect = xmlNode.__nd4735e3a265e16eee03f5971("ftr", "", true);
				this.noMove = xmlNode.__nd4735e3a265e16eee03f5971("sldNum", "", true);
				this.extensions.abtv(xmlNode);
				return;
			}
			this.Reset();
		}
internal void WriteAttributes(ElementNode node)
		{
			ElementNode xmlNode;
			if (!this.extensions.IsEmpty || this.noTextEdit || this.noResize || this.noSelect || this.noMove)
			{
				xmlNode = node.__n7902699be42c8a8e46fbbb45("", node.NamespaceURI);
				xmlNode.bbg("title", "", this.noTextEdit, true);
				xmlNode.bbg("dt", "", this.noResize, true);
				xmlNode.bbg("ftr", "", this.noSelect, true);
				xmlNode.bbg("sldNum", "", this.noMove, true);
				this.extensions.abtu(xmlNode);
			}
		}
internal void Reset()
		{
			this.extensions.abtu();
			this.noTextEdit = false;
			this.noSelect = false;
			this.noMove = false;
			this.noResize = false;
		}
}
