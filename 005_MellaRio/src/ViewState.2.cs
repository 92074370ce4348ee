/*
 * ViewState holds an owner's view settings: visibility, angle, label and second, zoom, formatting,
 * palette and a FontInfo4 records object. The records object is built lazily from one of two
 * templates, chosen by ActiveIndex. Changing IsVisible attaches a new CellEntry to those records
 * or clears it. CopyFrom takes every setting but Palette from another instance and rebuilds the
 * records.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

internal class ViewState
{
	#region Fields

	private CellFormatSource m_owner;
	private FontInfo4 m_records;
	private BorderKind m_formatting;
	private int m_angle;
	private string m_label;
	private int m_second;
	private ProtectionKind m_palette;
	/// <summary>
	/// -1 means no index; Records then builds from the owner's other template.
	/// </summary>
	private int m_activeIndex = -1;
	private bool m_isVisible = true;
	private bool m_isAngleUnset = true;
	private bool m_isLabelAuto = true;
	private int m_zoomPercent = 100;
	#endregion

	internal ViewState(CellFormatSource owner)
	{
		m_owner = owner;
		// Visibility comes from the owner only when this value is non-null; otherwise it stays
		// true.
		if (owner.tyb().rqd() != null)
		{
			m_isVisible = owner.tyb().rqd().rkm();
		}
	}

	#region Properties

	public FontInfo4 Records
	{
		get
		{
			// Built once and cached; changing ActiveIndex later does not rebuild records that
			// already exist.
			if (m_records == null)
			{
				m_records = new FontInfo4(m_owner.tyb().rpr(), (object)null, true);
				m_records.xqy(10);
				FontInfo4 template;
				if (m_activeIndex == -1)
				{
					template = m_owner.tyb().rqd().__n2c624232cdd221771294dfbb();
					m_records.xqy(template);
					if (IsVisible)
					{
						m_records.xqp(new CellEntry(m_owner.tyb(), m_records.xrg(), true));
					}
				}
				else
				{
					template = m_owner.tyb().rpr().tcz(m_activeIndex);
					m_records.xqy(template);
					m_records.xpx.hah(true);
					CellEntry entry = m_owner.tyb().rqr(m_activeIndex);
					// A null entry leaves the records with no entry attached.
					if (entry != null)
					{
						CellEntry copy = new CellEntry(entry.aeeg, 0, false);
						copy.aeeh(entry);
						m_records.xqp(copy);
					}
				}
			}
			return m_records;
		}
	}

	internal FontInfo4 ResolveRecords()
	{
		// Builds and caches nothing. With an index set and no records yet, it returns the indexed
		// template itself; with neither, it returns null.
		if (m_records == null && m_activeIndex != -1)
		{
			return m_owner.tyb().rpr().tcz(m_activeIndex);
		}
		return m_records;
	}

	internal int ActiveIndex
	{
		get { return m_activeIndex; }
		set { m_activeIndex = value; }
	}

	public bool IsVisible
	{
		get { return m_isVisible; }
		set
		{
			// Turning on attaches an entry only if records already exist, since Records attaches
			// one when it builds. Turning off forces Records to build, then clears the entry.
			if (m_isVisible == value)
				return;

			if (value)
			{
				if (m_records != null)
				{
					m_records.xqp(new CellEntry(m_owner.tyb(), m_records.xrg(), true));
				}
			}
			else
			{
				Records.xqp((object)null);
			}
			m_isVisible = value;
		}
	}

	/// <summary>
	/// Skips the attach and clear steps of IsVisible.
	/// </summary>
	internal void SetVisibleDirect(bool value)
	{
		m_isVisible = value;
	}

	public BorderKind Formatting
	{
		get { return m_formatting; }
		set { m_formatting = value; }
	}

	public BorderKind CurrentFormatting
	{
		get { return m_formatting; }
		set { m_formatting = value; }
	}

	public int Angle
	{
		get { return m_angle; }
		set
		{
			// Accepts 255 or -90 to 90. For example 45 and 255 pass and 91 throws; CurrentAngle
			// checks the same range.
			if (value == 255 || (value >= -90 && value <= 90))
			{
				m_angle = value;
				m_isAngleUnset = false;
			}
			else
				throw new ArgumentException(RecordTableEnumerator.b("", 11));
		}
	}

	public int CurrentAngle
	{
		get { return m_angle; }
		set
		{
			if (value == 255 || (value >= -90 && value <= 90))
			{
				m_angle = value;
				m_isAngleUnset = false;
			}
			else
				throw new FormulaException(default(ErrorCode3), RecordTableEnumerator.b("", 14));
		}
	}

	internal void SetAngleDirect(int value)
	{
		m_angle = value;
		m_isAngleUnset = false;
	}

	internal bool IsAngleUnset
	{
		get { return m_isAngleUnset; }
		set { m_isAngleUnset = value; }
	}

	public string Label
	{
		get { return m_label; }
		set
		{
			// A label resets the second to 0 and turns off the auto flag.
			m_second = 0;
			m_label = value;
			m_isLabelAuto = false;
		}
	}

	public int Second
	{
		get
		{
			// Values outside 0 to 58 read as 0. For example 59 reads as 0 here, while ReadSecond
			// returns 59.
			if (m_second >= 0 && m_second < 59)
				return m_second;
			return 0;
		}
		set
		{
			// Only an in-range value clears the label, but any value is stored.
			if (value >= 0 && value < 59)
			{
				m_label = null;
			}
			m_second = value;
			IsLabelAuto = false;
		}
	}

	internal int ReadSecond()
	{
		return m_second;
	}

	internal void WriteSecond(int value)
	{
		m_second = value;
	}

	public bool IsLabelAuto
	{
		get { return m_isLabelAuto; }
		set { m_isLabelAuto = value; }
	}

	public int ZoomPercent
	{
		get { return m_zoomPercent; }
		set
		{
			// 0 to 1000 inclusive is allowed.
			if (value < 0 || value > 1000)
				throw new ArgumentException(RecordTableEnumerator.b("", 3));
			m_zoomPercent = value;
		}
	}

	public ProtectionKind Palette
	{
		get { return m_palette; }
		set { m_palette = value; }
	}
	#endregion

	internal void CopyFrom(ViewState other)
	{
		m_isVisible = other.m_isVisible;
		// The copy never keeps an index. Records stay null only when the other instance has
		// neither records nor an index, and reading other.Records may build them there.
		m_activeIndex = -1;
		if (other.m_records == null && other.m_activeIndex == -1)
		{
			m_records = null;
		}
		else
		{
			m_records = new FontInfo4(m_owner.tyb().rpr(), (object)null, true);
			m_records.xqy(other.Records);
			// An entry is copied only when the other instance is visible and has one.
			if (other.Records.xqo() != null && other.m_isVisible)
			{
				CellEntry source = (CellEntry)other.Records.xqo();
				CellEntry copy = new CellEntry(m_owner.tyb(), 0, false);
				copy.aeeh(source);
				m_records.xqp(copy);
			}
		}
		m_label = other.m_label;
		m_second = other.m_second;
		m_isLabelAuto = other.m_isLabelAuto;
		m_angle = other.m_angle;
		m_isAngleUnset = other.m_isAngleUnset;
		m_zoomPercent = other.m_zoomPercent;
		m_formatting = other.m_formatting;
	}
}
