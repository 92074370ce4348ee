/*
 * Holds page-layout values: two alignments, a unit, an enabled flag, margins, a title, two kinds,
 * header and footer distances, duplex, collate and paper width. Each value is read and written
 * through a pair of same-named methods, where the getter takes no argument and the setter takes
 * one. IsModified compares the fields against fixed baseline values so callers can tell whether
 * anything differs, and Clone gives an independent copy. Kind and FallbackKind refuse const_0, and
 * Title keeps its old value when a check on the new string fails.
 */
using System;

internal class PageSettings
{
	private Alignment2 horizontalAlignment;

	private Justification2 verticalAlignment;

	private ColumnAlign2 unit = ColumnAlign2.const_0;

	private bool isEnabled = true;

	private IntegralKind kind;

	private int leftMargin;

	private int rightMargin;

	private int topMargin;

	private int bottomMargin;

	/// <summary>
	/// IsModified treats any title other than this empty starting value as a change.
	/// </summary>
	private string title = "";

	private IntegralKind fallbackKind = IntegralKind.const_2;

	private int headerDistance;

	private int footerDistance;

	private bool isDuplex;

	/// <summary>
	/// IsModified counts any width other than DefaultWidth as a change, so editing the constant
	/// shifts both the starting value and that test.
	/// </summary>
	private int paperWidth = PageSettings.DefaultWidth;

	private bool isCollated;

	internal const int DefaultWidth = 1440;

	/// <summary>
	/// MemberwiseClone copies fields shallowly, but every field is a value type or an immutable
	/// string, so the copy can be changed without touching the original.
	/// </summary>
	internal PageSettings Clone()
	{
		return (PageSettings)this.MemberwiseClone();
	}

	/// <summary>
	/// Returns true as soon as one field differs from its baseline and false only when all sixteen
	/// match. Only current values count, not history: with everything else at baseline,
	/// LeftMargin(5) makes this true and LeftMargin(0) makes it false again.
	/// </summary>
	internal bool IsModified()
	{
		bool result;
		if (this.horizontalAlignment == Alignment2.const_0 && this.verticalAlignment == Justification2.const_0)
		{
			ColumnAlign2 columnAlign = this.unit;
			ColumnAlign2 defaultColumnAlign = ColumnAlign2.const_0;
			if (columnAlign == defaultColumnAlign)
			{
				bool enabled = this.isEnabled;
				// The baseline for isEnabled is true, so here the disabled state is the one that
				// counts as a change.
				if (!enabled)
				{
					result = true;
					return result;
				}
				IntegralKind currentKind = this.kind;
				IntegralKind defaultKind = IntegralKind.const_0;
				if (currentKind == defaultKind)
				{
					int left = this.leftMargin;
					if (left == 0)
					{
						int right = this.rightMargin;
						if (right == 0)
						{
							int top = this.topMargin;
							if (top == 0)
							{
								int bottom = this.bottomMargin;
								if (bottom == 0)
								{
									string currentTitle = this.title;
									if (currentTitle == "")
									{
										IntegralKind currentFallbackKind = this.fallbackKind;
										IntegralKind defaultFallbackKind = IntegralKind.const_2;
										if (currentFallbackKind == defaultFallbackKind)
										{
											int header = this.headerDistance;
											if (header == 0)
											{
												// When every earlier field matches, the answer is
												// the collate flag itself.
												if (this.footerDistance != 0 || this.isDuplex || this.paperWidth != PageSettings.DefaultWidth)
												{
													result = true;
													return result;
												}
												else
												{
													bool collated = this.isCollated;
													result = collated;
													return result;
												}
											}
											else
											{
												result = true;
												return result;
											}
										}
										else
										{
											result = true;
											return result;
										}
									}
									else
									{
										result = true;
										return result;
									}
								}
								else
								{
									result = true;
									return result;
								}
							}
							else
							{
								result = true;
								return result;
							}
						}
						else
						{
							result = true;
							return result;
						}
					}
					else
					{
						result = true;
						return result;
					}
				}
				else
				{
					result = true;
					return result;
				}
			}
			else
			{
				result = true;
				return result;
			}
		}
		else
		{
			result = true;
			return result;
		}
	}

	internal Alignment2 HorizontalAlignment()
	{
		return this.horizontalAlignment;
	}

	internal void HorizontalAlignment(Alignment2 value)
	{
		this.horizontalAlignment = value;
	}

	internal Justification2 VerticalAlignment()
	{
		return this.verticalAlignment;
	}

	internal void VerticalAlignment(Justification2 value)
	{
		this.verticalAlignment = value;
	}

	internal ColumnAlign2 Unit()
	{
		return this.unit;
	}

	internal void Unit(ColumnAlign2 value)
	{
		this.unit = value;
	}

	internal bool IsEnabled()
	{
		return this.isEnabled;
	}

	internal void IsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	internal int LeftMargin()
	{
		return this.leftMargin;
	}

	internal void LeftMargin(int value)
	{
		this.leftMargin = value;
	}

	internal int RightMargin()
	{
		return this.rightMargin;
	}

	internal void RightMargin(int value)
	{
		this.rightMargin = value;
	}

	internal IntegralKind Kind()
	{
		return this.kind;
	}

	/// <summary>
	/// Because const_0 is refused, kind never equals const_0 after a successful call. From then on
	/// IsModified reports a change for this instance.
	/// </summary>
	internal void Kind(IntegralKind value)
	{
		if (value != IntegralKind.const_0)
		{
			this.kind = value;
		}
		else
		{
			throw new ArgumentException("This enum value is not allowed.");
		}
	}

	internal int TopMargin()
	{
		return this.topMargin;
	}

	internal void TopMargin(int value)
	{
		this.topMargin = value;
	}

	internal int BottomMargin()
	{
		return this.bottomMargin;
	}

	internal void BottomMargin(int value)
	{
		this.bottomMargin = value;
	}

	internal string Title()
	{
		return this.title;
	}

	/// <summary>
	/// The title changes only when spr㾒.ᜎ accepts value. Otherwise the call leaves the old title
	/// and raises no error.
	/// </summary>
	internal void Title(string value)
	{
		if (spr㾒.ᜎ(value))
		{
			this.title = value;
		}
	}

	internal IntegralKind FallbackKind()
	{
		return this.fallbackKind;
	}

	/// <summary>
	/// FallbackKind's baseline is const_2, which this setter accepts. Unlike Kind, it can be put
	/// back to its baseline.
	/// </summary>
	internal void FallbackKind(IntegralKind value)
	{
		if (value != IntegralKind.const_0)
		{
			this.fallbackKind = value;
		}
		else
		{
			throw new ArgumentException("This enum value is not allowed.");
		}
	}

	internal int HeaderDistance()
	{
		return this.headerDistance;
	}

	internal void HeaderDistance(int value)
	{
		this.headerDistance = value;
	}

	internal int FooterDistance()
	{
		return this.footerDistance;
	}

	internal void FooterDistance(int value)
	{
		this.footerDistance = value;
	}

	internal bool IsDuplex()
	{
		return this.isDuplex;
	}

	internal void IsDuplex(bool value)
	{
		this.isDuplex = value;
	}

	internal int PaperWidth()
	{
		return this.paperWidth;
	}

	internal void PaperWidth(int value)
	{
		this.paperWidth = value;
	}

	internal bool IsCollated()
	{
		return this.isCollated;
	}

	internal void IsCollated(bool value)
	{
		this.isCollated = value;
	}
}
