/*
 * Holds a shape's style, where each flag, size, position, rotation, inset and fill color is either
 * stored explicitly or left at a sentinel and resolved on read from defaults supplied through the
 * host paragraph's style owner. The five boolean flags share three bit masks: flagBits marks which
 * were set explicitly, styleBits keeps their values, and pendingFlags records that a getter has
 * already resolved a flag. Setters write the field, update the masks and report through
 * NotifyChanged to the host. Refresh turns every inherited value into a stored one, and none of
 * the constructors or Clone assigns a host.
 */
using System.Drawing;
using System;

using Spire.Presentation.Collections;

internal sealed class ShapeStyle4
{
	/// <summary>
	/// One bit per flag (1 visible, 2 locked, 4 selectable, 16 bordered, 512 grouped), set once
	/// that flag has an explicit value; a clear bit makes the getter use the defaults.
	/// </summary>
	internal int flagBits = 0;

	/// <summary>
	/// Explicit flag values at the same bit positions as flagBits; a bit here only counts where
	/// flagBits has it set.
	/// </summary>
	internal ushort styleBits = 0;

	internal short level = -1;

	internal short order = -1;

	/// <summary>
	/// Cache bits: once a getter has resolved a flag while an owner exists, later reads return the
	/// backing field without resolving again.
	/// </summary>
	internal ushort pendingFlags = 0;

	internal bool isVisible;

	internal bool isLocked;

	internal bool isSelectable;

	internal bool isBordered;

	internal bool isGrouped;

	private string name = "";

	/// <summary>
	/// -1 means inherit: Width, Height, Left, Top and Rotation fall back to the defaults while
	/// their field holds -1.
	/// </summary>
	internal short width = -1;

	internal short height = -1;

	internal short left = -1;

	internal short top = -1;

	internal short rotation = -1;

	internal System.Drawing.Color fillColor = System.Drawing.Color.Black;

	/// <summary>
	/// Index passed to the owner's ColorAt when the color is theme-based; -1 means fillColor holds
	/// an explicit ARGB value.
	/// </summary>
	internal int themeIndex = 3;

	/// <summary>
	/// While true the fill color comes from the owner or the defaults, not from fillColor or
	/// themeIndex.
	/// </summary>
	internal bool isAutomatic = true;

	/// <summary>
	/// Inset uses -101 as its inherit sentinel; ApplyDefaults treats anything below -100 as unset.
	/// </summary>
	internal short inset = -101;

	/// <summary>
	/// Paragraph that owns this style; while null, notifications are dropped and defaults come from
	/// NullOwner.
	/// </summary>
	internal Paragraph host;

	internal MetaCharacter effects;

	public ShapeStyle4()
	{
	}

	internal ShapeStyle4(int kind)
		: this()
	{
	}

	public ShapeStyle4(string name)
		: this()
	{
		this.name = name;
	}

	internal ShapeStyle4(string name, int kind)
		: this(kind)
	{
		this.name = name;
	}

	/// <summary>
	/// Reads the five flags through the source's getters, so they are resolved against the source's
	/// owner. host is not copied, pendingFlags starts at 0 so the copy resolves again, fill alpha
	/// is forced to 255, and effects is shared by reference.
	/// </summary>
	public ShapeStyle4(ShapeStyle4 source)
		: this()
	{
		name = source.name;
		flagBits = source.flagBits;
		styleBits = source.styleBits;
		pendingFlags = 0;
		isVisible = source.IsVisible;
		isLocked = source.IsLocked;
		isSelectable = source.IsSelectable;
		isBordered = source.IsBordered;
		isGrouped = source.IsGrouped;
		width = source.width;
		height = source.height;
		left = source.left;
		top = source.top;
		level = source.level;
		order = source.order;
		rotation = source.rotation;
		fillColor = System.Drawing.Color.FromArgb(255, source.fillColor);
		themeIndex = source.themeIndex;
		isAutomatic = source.isAutomatic;
		inset = source.inset;
		effects = source.effects;
	}

	/// <summary>
	/// Like the copy above, but the five boolean backing fields are not copied; flagBits and
	/// styleBits are, so the getters still resolve explicit flags from them.
	/// </summary>
	internal ShapeStyle4(ShapeStyle4 source, int kind)
		: this(kind)
	{
		name = source.name;
		flagBits = source.flagBits;
		styleBits = source.styleBits;
		pendingFlags = 0;
		width = source.width;
		height = source.height;
		left = source.left;
		top = source.top;
		level = source.level;
		order = source.order;
		rotation = source.rotation;
		fillColor = System.Drawing.Color.FromArgb(255, source.fillColor);
		themeIndex = source.themeIndex;
		isAutomatic = source.isAutomatic;
		inset = source.inset;
		effects = source.effects;
	}

	/// <summary>
	/// Assigns through the properties, so the clone stores the source's resolved values: a Width
	/// inherited as 40 on the source is written into the clone's width field. themeIndex and
	/// isAutomatic are not copied directly; a non-empty FillColor makes the clone's color explicit.
	/// </summary>
	internal ShapeStyle4 Clone()
	{
		ShapeStyle4 clone = new ShapeStyle4(0);
		clone.name = name;
		clone.flagBits = flagBits;
		clone.IsLocked = IsLocked;
		clone.IsVisible = IsVisible;
		clone.IsBordered = IsBordered;
		clone.IsGrouped = IsGrouped;
		clone.IsSelectable = IsSelectable;
		clone.Width = Width;
		clone.Height = Height;
		clone.Left = Left;
		clone.Top = Top;
		clone.Level = Level;
		clone.Order = Order;
		clone.Rotation = Rotation;
		clone.FillColor = System.Drawing.Color.FromArgb(255, FillColor);
		clone.Inset = Inset;
		clone.Effects = Effects;
		return clone;
	}

	/// <summary>
	/// Mask 65000 clears exactly bits 1, 2, 4, 16 and 512 before the current values are OR-ed in,
	/// and 535 is the sum of those bits, so every flag is marked explicit.
	/// </summary>
	private void UpdateStyleBits()
	{
		int bits = (IsVisible ? 1 : 0) | (IsLocked ? 2 : 0) | (IsSelectable ? 4 : 0) | (IsBordered ? 16 : 0) | (IsGrouped ? 512 : 0);
		styleBits &= 65000;
		styleBits |= (ushort)bits;
		flagBits |= 535;
	}

	public bool IsVisible
	{
		get
		{
			// Resolution order: the value in styleBits if flagBits has the bit, otherwise the
			// defaults' Shape.Flags.
			if ((pendingFlags & 1) == 0)
			{
				if ((flagBits & 1) == 0)
				{
					isVisible = (GetDefaults().Shape.Flags & 1) != 0;
				}
				else
				{
					isVisible = (styleBits & 1) != 0;
				}
				// Caching only happens with a real owner; with NullOwner the whole cache mask is
				// cleared, so every read resolves again.
				if (!ReferenceEquals(GetOwner(), NullOwner.Instance))
				{
					pendingFlags |= 1;
				}
				else
				{
					pendingFlags = 0;
				}
			}
			return isVisible;
		}
		set
		{
			// Compares against the resolved value, so assigning a value equal to the inherited
			// default does nothing and the flag stays inherited.
			if (IsVisible == value)
			{
				return;
			}
			isVisible = value;
			flagBits |= 1;
			if (isVisible)
			{
				styleBits |= 1;
			}
			else
			{
				// 65534 clears only bit 1.
				styleBits &= 65534;
			}
			NotifyChanged();
		}
	}

	public bool IsLocked
	{
		get
		{
			if ((pendingFlags & 2) == 0)
			{
				if ((flagBits & 2) == 0)
				{
					isLocked = (GetDefaults().Shape.Flags & 2) != 0;
				}
				else
				{
					isLocked = (styleBits & 2) != 0;
				}
				if (!ReferenceEquals(GetOwner(), NullOwner.Instance))
				{
					pendingFlags |= 2;
				}
				else
				{
					pendingFlags = 0;
				}
			}
			return isLocked;
		}
		set
		{
			if (IsLocked == value)
			{
				return;
			}
			isLocked = value;
			flagBits |= 2;
			if (isLocked)
			{
				styleBits |= 2;
			}
			else
			{
				// 65533 clears only bit 2.
				styleBits &= 65533;
			}
			NotifyChanged();
		}
	}

	public bool IsSelectable
	{
		get
		{
			if ((pendingFlags & 4) == 0)
			{
				if ((flagBits & 4) == 0)
				{
					isSelectable = (GetDefaults().Shape.Flags & 4) != 0;
				}
				else
				{
					isSelectable = (styleBits & 4) != 0;
				}
				if (!ReferenceEquals(GetOwner(), NullOwner.Instance))
				{
					pendingFlags |= 4;
				}
				else
				{
					pendingFlags = 0;
				}
			}
			return isSelectable;
		}
		set
		{
			if (IsSelectable == value)
			{
				return;
			}
			flagBits |= 4;
			isSelectable = value;
			if (isSelectable)
			{
				styleBits |= 4;
			}
			else
			{
				// 65531 clears only bit 4.
				styleBits &= 65531;
			}
			NotifyChanged();
		}
	}

	public bool IsBordered
	{
		get
		{
			if ((pendingFlags & 16) == 0)
			{
				if ((flagBits & 16) == 0)
				{
					isBordered = (GetDefaults().Shape.Flags & 16) != 0;
				}
				else
				{
					isBordered = (styleBits & 16) != 0;
				}
				if (!ReferenceEquals(GetOwner(), NullOwner.Instance))
				{
					pendingFlags |= 16;
				}
				else
				{
					pendingFlags = 0;
				}
			}
			return isBordered;
		}
		set
		{
			if (IsBordered == value)
			{
				return;
			}
			isBordered = value;
			flagBits |= 16;
			// Bordered and grouped exclude each other: turning bordered on clears the grouped
			// field and, through mask 65023, bit 512 in styleBits.
			if (value)
			{
				isGrouped = false;
			}
			if (isBordered)
			{
				styleBits |= 16;
				styleBits &= 65023;
			}
			else
			{
				// 65519 clears only bit 16.
				styleBits &= 65519;
			}
			NotifyChanged();
		}
	}

	public bool IsGrouped
	{
		get
		{
			if ((pendingFlags & 512) == 0)
			{
				if ((flagBits & 512) == 0)
				{
					isGrouped = (GetDefaults().Shape.Flags & 512) != 0;
				}
				else
				{
					isGrouped = (styleBits & 512) != 0;
				}
				if (!ReferenceEquals(GetOwner(), NullOwner.Instance))
				{
					pendingFlags |= 512;
				}
				else
				{
					pendingFlags = 0;
					// Without an owner the value is resolved again: if any explicit flag is set in
					// the low 16 bits, styleBits decides, otherwise the defaults do, replacing the
					// result computed above.
					if ((flagBits & 65535) != 0)
					{
						isGrouped = (styleBits & 512) != 0;
					}
					else
					{
						isGrouped = (GetDefaults().Shape.Flags & 512) != 0;
					}
					if (!ReferenceEquals(GetOwner(), NullOwner.Instance))
					{
						pendingFlags |= 512;
					}
					else
					{
						pendingFlags = 0;
					}
				}
			}
			return isGrouped;
		}
		set
		{
			if (IsGrouped == value)
			{
				return;
			}
			isGrouped = value;
			flagBits |= 512;
			// Mirror of IsBordered: grouping clears the bordered field and, through mask 65519,
			// bit 16.
			if (value)
			{
				isBordered = false;
			}
			if (isGrouped)
			{
				styleBits |= 512;
				styleBits &= 65519;
			}
			else
			{
				styleBits &= 65023;
			}
			NotifyChanged();
		}
	}

	internal short Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	internal short Order
	{
		get
		{
			return order;
		}
		set
		{
			order = value;
		}
	}

	public short Rotation
	{
		get
		{
			// A stored rotation of -1 reads as inherit, the same as an unset one.
			return (rotation != -1) ? rotation : GetDefaults().Shape.Rotation;
		}
		set
		{
			if (rotation != value)
			{
				rotation = value;
				NotifyChanged();
			}
		}
	}

	public System.Drawing.Color FillColor
	{
		get
		{
			// ShapeWrapper owners supply colors themselves: automatic maps to their color 1 and a
			// theme index to that entry. Other owners use the defaults when automatic and their
			// container's palette for theme indices, falling back to fillColor when there is no
			// container.
			IElement2 owner = GetOwner();
			if (owner is ShapeWrapper)
			{
				if (isAutomatic)
				{
					return ((ItemContainer3)(ShapeWrapper)owner).ColorAt(1);
				}
				if (themeIndex == -1)
				{
					return fillColor;
				}
				return ((ItemContainer3)(ShapeWrapper)owner).ColorAt(themeIndex);
			}
			if (isAutomatic)
			{
				return GetDefaults().Shape.FillColor;
			}
			if (themeIndex == -1)
			{
				return fillColor;
			}
			ItemContainer3 container = owner.GetContainer();
			if (container == null)
			{
				return fillColor;
			}
			return container.ColorAt(themeIndex);
		}
		set
		{
			// An empty color only switches back to automatic, keeping the old fillColor and
			// themeIndex. Any other color is stored opaque, so ARGB (128,10,20,30) becomes
			// (255,10,20,30).
			if (value.IsEmpty)
			{
				isAutomatic = true;
			}
			else
			{
				isAutomatic = false;
				fillColor = System.Drawing.Color.FromArgb(255, value);
				themeIndex = -1;
			}
			NotifyChanged();
		}
	}

	public short ThemeIndex
	{
		get
		{
			// Reports -1 while automatic, even if themeIndex holds a stored index.
			return isAutomatic ? (short)-1 : (short)themeIndex;
		}
		set
		{
			// Only non-negative indices end automatic mode; this setter does not call
			// NotifyChanged.
			if (value >= 0)
			{
				isAutomatic = false;
			}
			themeIndex = value;
		}
	}

	public int Height
	{
		get
		{
			if (height != -1)
			{
				return height;
			}
			return GetDefaults().Shape.Height;
		}
		set
		{
			// The value is truncated to short, so 70000 is stored as 4464.
			if (height != value)
			{
				height = (short)value;
				NotifyChanged();
			}
		}
	}

	public int Width
	{
		get
		{
			if (width != -1)
			{
				return width;
			}
			// An unset width depends on height: the cell style at index Height decides whether
			// width equals height or takes the default width. This path dereferences host, so it
			// needs a host.
			int currentHeight = Height;
			CellStyle cellStyle = host.Container.Owner.GetContainer().GetContext().GetCellStyles().StyleAt(currentHeight);
			if (cellStyle.Alignment != SizeCode.MatchHeight)
			{
				return GetDefaults().Shape.Width;
			}
			return currentHeight;
		}
		set
		{
			if (width != value)
			{
				width = (short)value;
				NotifyChanged();
			}
		}
	}

	public int Left
	{
		get
		{
			if (left != -1)
			{
				return left;
			}
			return GetDefaults().Shape.Left;
		}
		set
		{
			if (left != value)
			{
				left = (short)value;
				NotifyChanged();
			}
		}
	}

	public int Top
	{
		get
		{
			if (top != -1)
			{
				return top;
			}
			return GetDefaults().Shape.Top;
		}
		set
		{
			if (top != value)
			{
				top = (short)value;
				NotifyChanged();
			}
		}
	}

	internal string Name
	{
		get
		{
			return name;
		}
		set
		{
			// Names containing any character from InvalidChars.Characters are rejected, and the
			// old name stays.
			if (value.IndexOfAny(InvalidChars.Characters) != -1)
			{
				int num = 16;
				throw new ProcessingException(AnimationEffectCollection.b("", num));
			}
			name = value;
			NotifyChanged();
		}
	}

	public string DisplayName
	{
		get
		{
			return Name;
		}
		set
		{
			Name = value;
		}
	}

	public short Inset
	{
		get
		{
			if (inset != -101)
			{
				return inset;
			}
			return GetDefaults().Shape.Inset;
		}
		set
		{
			if (inset != value)
			{
				inset = value;
				NotifyChanged();
			}
		}
	}

	public short RawRotation
	{
		get
		{
			return rotation;
		}
	}

	public void SetRotation(short value)
	{
		Rotation = value;
	}

	public System.Drawing.Color ExplicitFillColor
	{
		get
		{
			// Empty while automatic, whereas FillColor then resolves a color.
			if (!isAutomatic)
			{
				return fillColor;
			}
			return System.Drawing.Color.Empty;
		}
		set
		{
			// Returning to automatic here sends no change notification.
			if (value.IsEmpty)
			{
				isAutomatic = true;
				return;
			}
			isAutomatic = false;
			fillColor = System.Drawing.Color.FromArgb(255, value);
			themeIndex = -1;
			NotifyChanged();
		}
	}

	/// <summary>
	/// The Raw accessors expose the stored field, including the -1 or -101 sentinel, without
	/// resolving defaults.
	/// </summary>
	public int RawHeight
	{
		get
		{
			return height;
		}
		set
		{
			if (height != value)
			{
				height = (short)value;
				NotifyChanged();
			}
		}
	}

	public int RawWidth
	{
		get
		{
			return width;
		}
		set
		{
			if (width != value)
			{
				width = (short)value;
				NotifyChanged();
			}
		}
	}

	public int RawLeft
	{
		get
		{
			return left;
		}
		set
		{
			if (left != value)
			{
				left = (short)value;
				NotifyChanged();
			}
		}
	}

	public int RawTop
	{
		get
		{
			return top;
		}
		set
		{
			if (top != value)
			{
				top = (short)value;
				NotifyChanged();
			}
		}
	}

	public short RawInset
	{
		get
		{
			return inset;
		}
		set
		{
			if (inset != value)
			{
				inset = value;
				NotifyChanged();
			}
		}
	}

	internal void NotifyChanged()
	{
		if (host != null)
		{
			host.NotifyChanged();
		}
	}

	/// <summary>
	/// Replaces the height, rotation and inset sentinels with fixed values; width, left and top
	/// keep theirs.
	/// </summary>
	internal void ApplyDefaults()
	{
		if (height < 0)
		{
			height = 0;
		}
		if (rotation < 0)
		{
			rotation = 18;
		}
		if (inset < -100)
		{
			inset = 0;
		}
	}

	/// <summary>
	/// NullOwner.Instance stands for no owner, and the flag getters compare against it by
	/// reference.
	/// </summary>
	internal IElement2 GetOwner()
	{
		if (host != null)
		{
			return host.GetStyle();
		}
		return NullOwner.Instance;
	}

	internal AttributeValue GetDefaults()
	{
		if (host != null)
		{
			IElement2 owner = host.GetStyle();
			// Defaults come from the owner's attributes at the host paragraph's level.
			return owner.GetAttributes(host.Level);
		}
		return NullOwner.Instance.GetAttributes(0);
	}

	internal void Refresh()
	{
		if (host != null)
		{
			IElement2 owner = host.GetStyle();
			// The owner is prepared before any defaults are read below.
			owner.Prepare();
		}
		// Each self-assignment reads the inherited value and writes it into the field: RawLeft -1
		// with a default Left of 5 stores 5, while a default of -1 leaves it unset.
		if (RawLeft == -1)
		{
			Left = Left;
		}
		if (RawInset == -101)
		{
			Inset = Inset;
		}
		if (RawRotation == -1)
		{
			Rotation = Rotation;
		}
		if (RawHeight == -1)
		{
			Height = Height;
		}
		if (RawWidth == -1)
		{
			Width = Width;
		}
		if (RawTop == -1)
		{
			Top = Top;
		}
		// Freezes an automatic or theme-based fill into an explicit ARGB color with themeIndex -1;
		// if the resolved color is empty, the style stays automatic.
		if (isAutomatic || ThemeIndex >= 0)
		{
			ExplicitFillColor = FillColor;
		}
	}

	public MetaCharacter Effects
	{
		get
		{
			return effects;
		}
		set
		{
			effects = value;
		}
	}

	internal delegate void ChangeHandler(ShapeStyle4 style);
}
