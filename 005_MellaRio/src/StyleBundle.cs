/*
 * Groups a format list, a border record and a shadow collection for one style, each built on first
 * access and tied to the shared WorkbookContext2 with this bundle as owner. CurrentFormat and
 * CurrentBorders return null until their property is read. CopyFrom copies only the parts the
 * source has created.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Data.Common;
using System.Resources;
using System.Web;
internal class StyleBundle
{
	private AttrList format;
	private AttributeRecord borders;
	private WorkbookContext2 context;
	private DataLabelCollection shadow;
	internal StyleBundle(WorkbookContext2 context)
	{
		this.context = context;
	}
	public AttributeRecord Borders
	{
		get
		{
			if (this.borders == null)
			{
				this.borders = new AttributeRecord(this.context, this);
			}
			return this.borders;
		}
	}
	internal AttributeRecord CurrentBorders()
	{
		return this.borders;
	}
	internal AttrList CurrentFormat()
	{
		return this.format;
	}
	public AttrList Format
	{
		get
		{
			if (this.format == null)
			{
				this.format = new AttrList(this.context, this);
			}
			return this.format;
		}
	}
	internal void CopyFrom(StyleBundle source)
	{
		if (source.format != null)
		{
			// Writes into the existing format and borders fields, so these must already have been
			// created through Format and Borders whenever the source has them.
			this.format.orp(source.format);
		}
		if (source.borders != null)
		{
			this.borders.arfo(source.borders);
		}
		if (source.shadow != null)
		{
			this.shadow = new DataLabelCollection(this.context, this, FormatGroup.Shadow);
			this.shadow.fmr(source.shadow);
		}
	}
	internal DataLabelCollection Shadow
	{
		get
		{
			if (this.shadow == null)
			{
				this.shadow = new DataLabelCollection(this.context, this, FormatGroup.Shadow);
			}
			return this.shadow;
		}
	}
}
