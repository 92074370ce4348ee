/*
 * Builds one page of a sheet as a tree of drawable groups. The constructor reads the page layout,
 * the sheet and the converter setting to fix the page size, scale and margins. The override
 * ᜀ(sprᦫ) then assembles the page in a fixed order: background, two frozen panes, optional row and
 * column headings, floating shapes, the clipped main content and a watermark, and finally hands
 * the page info to the page. Page sizes are multiplied by 72 to give points, and layout margins
 * (ifs, ift, ifu, ifv) are converted with 72/2.54, treating them as centimetres.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class spr᩺ : __n208eb1d30645b263f7582b5b
{

	/// <summary>
	/// Returns the license set through ᜀ(InternalLicense); AddTrialWatermark checks this value
	/// first.
	/// </summary>
	internal InternalLicense ᜅ()
	{
		return this.xmq;
	}

	internal void ᜀ(InternalLicense license)
	{
		this.xmq = license;
	}


	/// <summary>
	/// Copies the layout fields into fields and derives the page size. With IsRegionClip and an ifr
	/// width of 144, ᜌ becomes 2 and ᜬ[0] becomes 144.
	/// </summary>
	internal spr᩺(lm sheet, ui pageLayout, int pageIndex, int pageCount, ArrayList items, ConverterSetting setting, sprᡡ context)
	{
		// Starts at a 1:1 scale; ᜀ(sprᦫ) replaces it with the layout's xma.ᜂ before anything is
		// drawn.
		this.ᜑ = new double[]
		{
			1.0,
			1.0
		};
		// Stays at -1 until ᜀ(sprᦫ) copies the real values from the layout.
		this.xmd = -1;
		this.xmf = -1;
		this.xmi = new ArrayList();
		this.xml = new SizeF(0f, 0f);
		this.ᜬ = new double[2];
		this.xmo = ImageFormat.Emf;
		this.xmp = new beq();
		this.xly = sheet;
		this.xma = pageLayout;
		this.ᜮ = this.xma.ᜁ;
		this.ᜆ = pageIndex;
		this.ᜇ = pageCount;
		this.xlz = sheet.ᜧ();
		this.xmh = this.xlz.oku();
		this.xmn = this.xly.gvp();
		this.xmk = this.xlz.oku().ᜏ();
		this.xmj = new Hashtable();
		this.ᜐ = this.xlz.oku().jva();
		this.xmj = new Hashtable();
		this.xml = new SizeF(0f, 0f);
		this.ᜪ = pageLayout.ᜃ;
		this.ᜫ = pageLayout.ᜄ;
		this.ᜨ = pageLayout.ᜅ;
		this.ᜩ = pageLayout.ᜆ;
		this.xmm = -(this.xlz.oku().ᝃ() + this.xlz.oku().ᝎ() + 2);
		this.ᜈ = new sprᳮ(context);
		this.xmb = new sprḔ(this.xlz, this.ᜈ);
		this.ᜭ = items;
		this.xmi = pageLayout.ifq;
		this.ᜰ = setting;
		// Gives the default size from the sheet's ᝇ() settings, which the branches below may
		// override.
		anf.ᜀ(this.xly.ᝇ(), out this.ᜌ, out this.ᜍ);
		if (this.ᜰ != null && this.ᜰ.IsRegionClip)
		{
			this.ᜌ = pageLayout.ifr.Width / 72f;
			this.ᜍ = pageLayout.ifr.Height / 72f;
		}
		else
		{
			if (this.ᜰ != null && this.ᜰ.SheetFitToPage)
			{
				// Fit-to-page adds both margin pairs to the region size, so the subtraction below
				// gets back exactly the region width.
				this.ᜌ = pageLayout.ifr.Width / 72f + (this.xly.ᝇ().kur() + this.xly.ᝇ().ᜎ());
				this.ᜍ = pageLayout.ifr.Height / 72f + (this.xly.ᝇ().ᜈ() + this.xly.ᝇ().kuu());
			}
		}
		this.ᜬ[0] = this.ᜌ * 72.0;
		this.ᜬ[1] = this.ᜍ * 72.0;
		// Gives the printable width in points, without margins. With ᜌ = 8.5 and margins of 0.75
		// and 0.75, ᜎ = 7 × 72 = 504.
		this.ᜎ = (this.ᜌ - (this.xly.ᝇ().kur() + this.xly.ᝇ().ᜎ())) * 72.0;
		this.ᜏ = (this.ᜍ - (this.xly.ᝇ().ᜈ() + this.xly.ᝇ().kuu())) * 72.0;
		this.xmc = pageLayout.ᜍ;
		this.ᜯ = new sprⅪ((aae)null, (object)null);
		if (this.xlz.ᜇ().glz == null || this.xlz.ᜇ().glz.Length == 0)
		{
			this.ᜯ.ᜃ(bvt.ᜀ);
		}
		else
		{
			this.ᜯ.ᜃ(this.xlz.ᜇ().glz);
		}
		this.xlz.ᜇ().glz = this.ᜯ.ᜃ();
	}

	/// <summary>
	/// Treats the license as OEM when the stored license passes fs.ᜀ. Otherwise it asks
	/// LicenseManager and classifies the returned license. For any non-OEM result it adds a red
	/// 10-point text at (10, 20).
	/// </summary>
	private void AddTrialWatermark(__ndc75e83c604c2afbb4db0b3d page)
	{
		LicenseType licenseType;
		if (this.xmq != null && fs.ᜀ(this.xmq))
		{
			licenseType = LicenseType.OEM;
		}
		else
		{
			System.ComponentModel.License license = null;
			// The bool result is ignored; only the out license, which may be null, is passed to
			// fs.ᜀ.
			LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out license);
			licenseType = fs.ᜀ(license);
		}
		if (licenseType != LicenseType.OEM)
		{
			__n24d7dac4d0226a4638e2d39f value = new __n24d7dac4d0226a4638e2d39f(new sc(RecordTableEnumerator.b("弑难䥇㑉灋瑀牁汥䉟捯ो忯捥扫汬", 0), 10f, FontStyle.Regular).ᜈ(), Color.Red, new PointF(10f, 20f), RecordTableEnumerator.b("वी͐앒ᑔ䵖癘慬ॉ", 0) + bxg.ᜁ());
			page.ᜁ(value);
		}
	}

	/// <summary>
	/// Copies every non-null group in pageInfo.ᜂ whose ᜄ() matches pageInfo.ᜃ into the target. The
	/// caller must set ᜃ first.
	/// </summary>
	private static void AddMatchingGroups(sprᦫ pageInfo, __na6b56a06ba5d4baa73ebcea9 target)
	{
		__n030d291baa8f2b439b34b498 key = pageInfo.ᜃ;
		for (int i = 0; i < pageInfo.ᜂ.Count; i++)
		{
			if (pageInfo.ᜂ[i] != null)
			{
				__na6b56a06ba5d4baa73ebcea9 group = (__na6b56a06ba5d4baa73ebcea9)pageInfo.ᜂ[i];
				if (group != null && group.ᜄ().ᜀ(key))
				{
					target.ᜁ(group);
				}
			}
		}
	}

	/// <summary>
	/// Needs ᜱ to be set, because it appends the range's columns and rows to ᜱ's lists. It returns
	/// the corner cell's size through cornerSize.
	/// </summary>
	private __na6b56a06ba5d4baa73ebcea9 CreateHeadings(float offsetX, float offsetY, float[] cornerSize)
	{
		for (int column = this.xma.ᜁ.ᜁ; column <= this.xma.ᜁ.ᜃ; column++)
		{
			this.ᜱ.ᜄ.Add(column);
		}
		for (int row = this.xma.ᜁ.sbm; row <= this.xma.ᜁ.ᜂ; row++)
		{
			this.ᜱ.ᜅ.Add(row);
		}
		__na6b56a06ba5d4baa73ebcea9 headings = new __na6b56a06ba5d4baa73ebcea9();
		SizeF corner = anf.ᜀ(this.xma.ᜁ.ᜂ, this.xlz.oku().jvc(), this.ᜑ);
		float width = corner.Width;
		float height = corner.Height;
		cornerSize[0] = width;
		cornerSize[1] = height;
		sprᵿ cell = sprᵿ.ᜀ(new RectangleF(0f, 0f, width, height), true);
		cell.ᜀ(new __n3e81639e8a0e9f582e8f8ea4(Color.Black, 1f));
		headings.ᜁ(cell);
		float x = width;
		// The font size is scaled by the vertical factor and never falls below 2.
		sc font = new sc(this.xlz.oku().jvc().ᜃ(), (int)Math.Max(this.xlz.oku().jvc().lhu() * this.ᜑ[1], 2.0), this.xlz.oku().jvc().lia());
		for (int i = 0; i < this.ᜱ.ᜄ.Count; i++)
		{
			int column = (int)this.ᜱ.ᜄ[i];
			string text = bpo.ᜁ(column);
			// Columns narrower than 0.001 points are skipped without moving x, so hidden columns
			// leave no gap.
			width = (float)(this.xmn.ova(column) * 72.0 * this.ᜑ[0]);
			if (width > 0.001f)
			{
				cell = sprᵿ.ᜀ(new RectangleF(x, 0f, width, height), true);
				cell.ᜀ(new __n3e81639e8a0e9f582e8f8ea4(Color.Black, 1f));
				headings.ᜁ(cell);
				float textWidth = anf.ᜀ(text, this.xlz.oku().jvc(), this.ᜑ[1], 0);
				// Centres the label in its cell. A 60-point cell with 10-point text starts at x +
				// 25; the vertical position is the cell bottom minus the scaled font value.
				__n24d7dac4d0226a4638e2d39f label = new __n24d7dac4d0226a4638e2d39f(font.ᜈ(), Color.Black, new PointF(x + (width - textWidth) / 2f, (float)(height - font.ᜇ() * this.ᜑ[1])), text);
				headings.ᜁ(label);
				x += width;
			}
		}
		width = corner.Width;
		float y = height;
		for (int i = 0; i < this.ᜱ.ᜅ.Count; i++)
		{
			int row = (int)this.ᜱ.ᜅ[i];
			// Row labels are one-based, so row 0 shows "1".
			string text = (row + 1).ToString();
			float rowHeight = (float)(this.xmn.ᜇ(row) * 72.0 * this.ᜑ[1]);
			if (rowHeight > 0.001f)
			{
				cell = sprᵿ.ᜀ(new RectangleF(0f, y, width, rowHeight), true);
				cell.ᜀ(new __n3e81639e8a0e9f582e8f8ea4(Color.Black, 1f));
				headings.ᜁ(cell);
				float textWidth = anf.ᜀ(text, this.xlz.oku().jvc(), this.ᜑ[1], 0);
				__n24d7dac4d0226a4638e2d39f label = new __n24d7dac4d0226a4638e2d39f(font.ᜈ(), Color.Black, new PointF((width - textWidth) / 2f, (float)(y + rowHeight - font.ᜇ() * this.ᜑ[1])), text);
				headings.ᜁ(label);
				y += rowHeight;
			}
		}
		// Moves the whole heading block to the top-left margin.
		headings.ᜀ(new sprⲘ(1f, 0f, 0f, 1f, offsetX, offsetY));
		return headings;
	}

	public override void ᜀ(sprᦫ pageInfo)
	{
		this.xmp.ᜀ(new afc(this.xlz, true));
		this.ᜱ = pageInfo;
		// xmr records whether the page info is anything other than sprស.
		if (!(this.ᜱ is sprស))
		{
			this.xmr = true;
		}
		else
		{
			this.xmr = false;
		}
		__ndc75e83c604c2afbb4db0b3d page;
		if (this.ᜰ != null && this.ᜰ.IsRegionClip)
		{
			page = new __ndc75e83c604c2afbb4db0b3d((float)this.xma.ifr.Width, (float)this.xma.ifr.Height);
		}
		else if (this.ᜰ != null && this.ᜰ.SheetFitToPage)
		{
			// Fit-to-page adds all four margins to the region; a margin of 2.54 adds 72 points.
			page = new __ndc75e83c604c2afbb4db0b3d((float)this.xma.ifr.Width + (float)this.xma.ifs * 72f / 2.54f + (float)this.xma.ifu * 72f / 2.54f, (float)this.xma.ifr.Height + (float)this.xma.ift * 72f / 2.54f + (float)this.xma.ifv * 72f / 2.54f);
		}
		else
		{
			page = new __ndc75e83c604c2afbb4db0b3d((float)this.ᜬ[0], (float)this.ᜬ[1]);
		}
		// The lists are emptied because CreateHeadings refills them, which would otherwise leave
		// duplicates.
		pageInfo.ᜄ.Clear();
		pageInfo.ᜅ.Clear();
		if (this.ᜰ == null || !this.ᜰ.IsRegionClip)
		{
			page.ᜁ(this.ᜂ());
		}
		this.xmf = this.xma.ᜐ;
		this.xmg = this.xma.ᜑ;
		this.xmd = this.xma.ᜎ;
		this.xme = this.xma.ᜏ;
		RectangleF firstPaneBounds = default(RectangleF);
		RectangleF secondPaneBounds = default(RectangleF);
		this.ᜑ = this.xma.ᜂ;
		__na6b56a06ba5d4baa73ebcea9 firstPane = this.ᜁ(ref firstPaneBounds);
		// Widens the clip by half a point on each side so edge borders stay visible; bounds
		// (0,0,100,50) become (-0.5,-0.5,101,51).
		RectangleF clip = new RectangleF(firstPaneBounds.X - 0.5f, firstPaneBounds.Y - 0.5f, firstPaneBounds.Width + 1f, firstPaneBounds.Height + 1f);
		firstPane.ᜀ(new sprᵿ(clip));
		page.ᜁ(firstPane);
		__na6b56a06ba5d4baa73ebcea9 secondPane = this.ᜀ(ref secondPaneBounds);
		clip = new RectangleF(secondPaneBounds.X - 0.5f, secondPaneBounds.Y - 0.5f, secondPaneBounds.Width + 1f, secondPaneBounds.Height + 1f);
		secondPane.ᜀ(new sprᵿ(clip));
		page.ᜁ(secondPane);
		float[] cornerSize = new float[2];
		__na6b56a06ba5d4baa73ebcea9 headings = null;
		if (this.xly.ᝇ().ᜅ())
		{
			headings = this.CreateHeadings((float)this.xma.ifs * 72f / 2.54f, (float)this.xma.ift * 72f / 2.54f, cornerSize);
		}
		// Panes are moved only when they have children. The second pane is shifted right by the
		// first pane's width.
		if (firstPane.ᜊ().Count > 0)
		{
			firstPane.ᜀ(new sprⲘ());
			firstPane.ᜀ().ᜀ((float)this.xma.ifs * 72f / 2.54f + cornerSize[0], (float)this.xma.ift * 72f / 2.54f + cornerSize[1]);
		}
		if (secondPane.ᜊ().Count > 0)
		{
			secondPane.ᜀ(new sprⲘ());
			secondPane.ᜀ().ᜀ((float)this.xma.ifs * 72f / 2.54f + firstPaneBounds.Width + cornerSize[0], (float)this.xma.ift * 72f / 2.54f + cornerSize[1]);
		}
		foreach (__n208eb1d30645b263f7582b5b shape in base.ᜊ())
		{
			shape.ᜀ(page);
			page.ᜁ(shape);
		}
		// Must be set before AddMatchingGroups, which uses it as the match key.
		pageInfo.ᜃ = this.ᜁ();
		__na6b56a06ba5d4baa73ebcea9 content = this.ᜄ();
		spr᩺.AddMatchingGroups(this.ᜱ, content);
		// Clips the content to the smaller of the region width and xma.ᜉ, rounded up, plus the
		// half-point border allowance.
		content.ᜀ(new sprᵿ(new RectangleF(this.xma.ifr.X - 0.5f, this.xma.ifr.Y - 0.5f, (float)Math.Ceiling(Math.Min((double)this.xma.ifr.Width, this.xma.ᜉ)) + 1f, (float)Math.Ceiling((double)(this.xma.ifr.Height + 1f)))));
		content.ᜀ(new sprⲘ());
		page.ᜁ(content);
		// When ᜡ() is false, content starts after the left margin. When it is true, x is measured
		// from the page's right edge using ᜌ × 72 and the right margin ifu.
		if (!this.xly.ᜡ())
		{
			content.ᜀ().ᜀ(-this.xma.ifr.X + (float)this.xma.ifs * 72f / 2.54f + firstPaneBounds.Width + cornerSize[0], -this.xma.ifr.Y + (float)this.xma.ift * 72f / 2.54f + secondPaneBounds.Height + cornerSize[1]);
		}
		else
		{
			content.ᜀ().ᜀ(-this.xma.ifr.Right - (float)this.xma.ifu * 72f / 2.54f + (float)this.ᜌ * 72f + firstPaneBounds.Width + cornerSize[0], -this.xma.ifr.Y + (float)this.xma.ift * 72f / 2.54f + secondPaneBounds.Height + cornerSize[1]);
		}
		if (headings != null)
		{
			// The heading clip covers the corner, the first pane and the content, so the outer
			// frame fits inside it.
			headings.ᜀ(new sprᵿ(new RectangleF(-0.5f, -0.5f, firstPaneBounds.Width + cornerSize[0] + (float)Math.Ceiling(Math.Min((double)this.xma.ifr.Width, this.xma.ᜉ)) + 1f, secondPaneBounds.Height + (float)Math.Ceiling((double)(this.xma.ifr.Height + 1f)) + cornerSize[1])));
			sprᵿ frame = sprᵿ.ᜀ(new RectangleF(0f, 0f, firstPaneBounds.Width + cornerSize[0] + (float)Math.Ceiling(Math.Min((double)this.xma.ifr.Width, this.xma.ᜉ)), secondPaneBounds.Height + (float)Math.Ceiling((double)this.xma.ifr.Height) + cornerSize[1]), true);
			frame.ᜀ(new __n3e81639e8a0e9f582e8f8ea4(Color.Black));
			headings.ᜁ(frame);
			page.ᜁ(headings);
		}
		this.AddTrialWatermark(page);
		page.ᜀ(this.ᜱ);
		// Once the page holds the page info, the locals and the content's clip and reference are
		// cleared.
		headings = null;
		content.ᜀ((sprᵿ)null);
		content.ᜀ((__n208eb1d30645b263f7582b5b)null);
		content = null;
		page = null;
	}

	/// <summary>
	/// Sets the drawing origin, gives ᜈ a fresh target group and then renders the range.
	/// </summary>
	private void ᜀ(sprḩ range, float x, float y)
	{
		this.ᜊ = x;
		this.ᜉ = y;
		this.ᜈ.wkb = new __na6b56a06ba5d4baa73ebcea9();
		this.ᜀ(range);
	}

	/// <summary>
	/// Inclusive bounds check; (5, 1, 5) is true.
	/// </summary>
	private static bool ᜀ(int value, int min, int max)
	{
		return min <= value && max >= value;
	}

	/// <summary>
	/// Loads the range bounds and the current scale into ᜈ and runs its set-up calls before walking
	/// the rows. Only the first row of a run of zero-height rows is processed; heights 15, 0, 0, 12
	/// process rows 0, 1 and 3. wkk advances by each processed row's height.
	/// </summary>
	private void ᜀ(sprḩ range)
	{
		int firstRow = range.sbm;
		int lastRow = range.ᜂ;
		int firstColumn = range.ᜁ;
		int lastColumn = range.ᜃ;
		this.ᜋ = 0.0;
		this.ᜈ.wkd = firstRow;
		this.ᜈ.wke = firstColumn;
		this.ᜈ.wkf = lastRow;
		this.ᜈ.wkg = lastColumn;
		this.ᜈ.ᜟ = this.xly.gvp();
		this.ᜈ.ᜎ();
		this.ᜈ.ᜂ();
		this.ᜈ.ᜇ();
		this.ᜈ.ᜄ();
		this.ᜈ.ᜯ = false;
		this.ᜈ.wkk = this.ᜉ;
		this.ᜈ.wkj = this.ᜊ;
		this.ᜈ.ᜫ = this.ᜑ;
		int hiddenRows = 0;
		for (int row = firstRow; row <= lastRow; row++)
		{
			float rowHeight = (float)this.ᜑ[1] * (float)this.xmn.ove(row);
			if (rowHeight != 0f)
			{
				hiddenRows = 0;
			}
			else
			{
				hiddenRows++;
				if (hiddenRows > 1)
				{
					continue;
				}
			}
			this.ᜁ(row, firstRow, firstColumn, lastRow, lastColumn);
			this.ᜈ.wkk += rowHeight;
		}
		range = this.ᜀ(range, false);
		this.ᜈ.ᜀ(this.ᜊ, this.ᜉ, this);
		this.ᜈ.ᜁ(this.ᜊ, this.ᜉ, this);
		this.ᜈ.ᜈ();
		this.ᜈ.ᜁ(this.ᜊ, this.ᜉ);
		this.ᜈ.ᜏ();
		this.ᜈ.ᜌ();
	}

	/// <summary>
	/// Wraps this instance and the list in a byd object, which serves as the enumerable of kc
	/// items.
	/// </summary>
	private IEnumerable<kc> ᜀ(ArrayList items)
	{
		return new spr᩺.byd(-2)
		{
			xmw = this,
			xmy = items
		};
	}



	/// <summary>
	/// Creates the static xlx list, which all instances share.
	/// </summary>
	static spr᩺()
	{
		xlx = new ArrayList();
	}
}
