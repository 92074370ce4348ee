using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents a collection of shape records.
/// </summary>
internal partial class ShapeCollection3 : CollectionBase
{
	/// <summary>
	/// Owning record.
	/// </summary>
	private CellRecord4 book;
	/// <summary>
	/// Initializes a new instance of the <see cref="ShapeCollection3"/> class.
	/// </summary>
	/// <param name="book">Owning record.</param>
	internal ShapeCollection3(CellRecord4 book)
	{
		this.book = book;
	}

	/// <summary>
	/// Adds an object to the end of the <see cref="ShapeCollection3" />.
	/// </summary>
	/// <param name="rec">The main value of the item.</param>
	/// <returns>The
	/// <see cref="ShapeCollection3" />
	/// index at which the value has been added.</returns>
	public int AddShape(ScaleType rec)
	{
		this.InnerList.Add(new CellRowBuffer(this.book, rec));
		return this.Count - 1;
	}

	/// <summary>
	/// Adds an object to the end of the <see cref="ShapeCollection3" />.
	/// </summary>
	/// <param name="rec">The main value of the item.</param>
	/// <param name="ref1">The name of the item.</param>
	/// <returns>The
	/// <see cref="ShapeCollection3" />
	/// index at which the value has been added.</returns>
	public int AddNamedShape(ScaleType rec, string ref1)
	{
		CellRowBuffer tmp;
		if (string.IsNullOrEmpty(ref1))
		{
			return AddShape(rec);
		}
		if (ref1.Length > 0xff)
		{
			throw new ArgumentException(Resources_XLS.StrRef1LessThen255);
		}

		tmp = new CellRowBuffer(this.book, rec, ref1);
		tmp.ShapeId = this.book.Parent.Context.NextShapeId++;
		this.InnerList.Add(tmp);
		return this.Count - 1;
	}

	/// <summary>
	/// Gets element at the specified index.
	/// </summary>
	/// <param name="index">The zero-based index of the element to get.</param>
	/// <exception cref="System.ArgumentOutOfRangeException">	if index is out of bounds of the list.</exception>
	/// <returns>
	/// The element at the specified index.
	/// </returns>
	public CellRowBuffer this[int index]
	{
		get
		{
			return (CellRowBuffer)this.InnerList[index];
		}
	}


	#region new

	/// <summary>
	/// Adds an object to the end of the <see cref="ShapeCollection3" />.
	/// </summary>
	/// <param name="rec">The main value of the item.</param>
	/// <returns>The
	/// <see cref="ShapeCollection3" />
	/// index at which the value has been added.</returns>
	internal int AddShapeWithId(ScaleType rec)
	{
		CellRowBuffer tmp = new CellRowBuffer(this.book, rec);
		tmp.ShapeId = this.book.Parent.Context.NextShapeId++;
		this.InnerList.Add(tmp);
		return this.Count - 1;
	}

	/// <summary>
	/// Adds an item to the end of the list.
	/// </summary>
	/// <param name="value" type="CellRowBuffer">
	/// <para>
	/// The item to be added to the end of the list.
	/// </para>
	/// </param>
	internal void AddItem(CellRowBuffer value)
	{
		this.InnerList.Add(value);
	}

	internal void CopyItemsFrom(ShapeCollection3 records)
	{
		System.Collections.IEnumerator enumRecord = records.GetEnumerator();
		while (enumRecord.MoveNext())
		{
			CellRowBuffer record = enumRecord.Current as CellRowBuffer;
			CellRowBuffer newRecord = new CellRowBuffer(this.book, record.Main, record.Ref);
			this.InnerList.Add(newRecord);
			newRecord.CopyFrom(record);
		}
	}

	#endregion
}

/// <summary>
/// Holds a set of rendering flags.
/// </summary>
internal partial class RenderState
{
	private bool isBorderVisible;
	private bool isShadow;
	private int frame;
	private object formatToCloneTo;

	internal void CopyFrom(RenderState value)
	{
		this.isBorderVisible = value.isBorderVisible;
		this.isShadow = value.isShadow;
		this.frame = value.frame;
		this.formatToCloneTo = value.formatToCloneTo;
	}

	/// <summary>
	/// Initializes a new instance of the RenderState class with default settings.
	/// </summary>
	internal RenderState()
	{
	}

	/// <summary>
	/// Initializes a new instance of the RenderState class with specified 
	/// settings.
	/// </summary>
	internal RenderState(bool isBorderVisible, bool drawShadow, int frame)
	{
		this.isBorderVisible = isBorderVisible;
		this.isShadow = drawShadow;
		this.frame = frame;
	}

	#region public

	public bool Visible
	{
		get { return isBorderVisible; }
	}

	public bool Filled
	{
		set { isBorderVisible = value; }
	}

	public bool Enabled
	{
		get { return isShadow; }
	}

	public bool Outlined
	{
		set { isShadow = value; }
	}

	public int Layer
	{
		get { return frame; }
	}

	public int LineWidth
	{
		set { frame = value; }
	}

	internal void SetState(bool isBorderVisible, bool drawShadow, int frame)
	{
		this.isBorderVisible = isBorderVisible;
		this.isShadow = drawShadow;
		this.frame = frame;
	}

	public object UserData
	{
		get { return formatToCloneTo; }
	}

	public object Tag
	{
		set { formatToCloneTo = value; }
	}

	internal bool Supports(EvaluationContext context)
	{
		return true;
	}

	#endregion
}

/// <summary>
/// Base renderer of a shape.
/// </summary>
internal class ShapeBase2 : IDisposable
{
	protected const float AdjustmentScale = 100000f;

	protected RenderContext2 canvas;
	protected bool disposed = false;
	protected float left;
	protected float top;
	protected WorksheetShapeBase transform;
	protected float pivotOffset;
	protected float originalLeft;
	protected float originalTop;

	internal ShapeBase2()
	{
	}

	/// <summary>
	/// Init shape information.
	/// </summary>
	/// <param name="g"></param>
	/// <param name="offsetX"></param>
	/// <param name="offsetY"></param>
	/// <param name="shapebase"></param>
	internal ShapeBase2(RenderContext2 g, float offsetX, float offsetY, WorksheetShapeBase shapebase)
	{
		pivotOffset = 0f;
		this.canvas = g;
		this.transform = shapebase;
		this.left = offsetX;
		this.top = offsetY;
		this.originalLeft = this.left;
		this.originalTop = this.top;

		ShapeKind3 shapType = this.transform.Type;
		switch (shapType)
		{
			case ShapeKind3.Line:
			case ShapeKind3.StraightConnector1:
				return;
			case ShapeKind3.BentConnector2:
			case ShapeKind3.BentConnector3:
			case ShapeKind3.BentConnector4:
			case ShapeKind3.BentConnector5:
			case ShapeKind3.CurvedConnector2:
			case ShapeKind3.CurvedConnector3:
			case ShapeKind3.CurvedConnector4:
			case ShapeKind3.CurvedConnector5:
				this.canvas.MultiplyTransform(CreateTransformMatrix(this.transform));
				return;
			case ShapeKind3.Ribbon2:
				if (this.transform.FlipV)
				{
					this.transform.Rotation += 180;
					this.Rotate(this.transform.Rotation);
				}
				else if (this.transform.Rotation > 0)
				{
					this.Rotate(this.transform.Rotation);
				}
				return;
			case ShapeKind3.Ribbon:
				if (!this.transform.FlipV)
				{
					this.transform.Rotation += 180;
					this.Rotate(this.transform.Rotation);
				}
				else if (this.transform.Rotation > 0)
				{
					this.Rotate(this.transform.Rotation);
				}
				return;
		}
		if (this.transform.Rotation > 0)
		{
			if (this.transform.IsPicture || this.transform.IsTextBox)
			{
				this.Rotate(shapebase.Rotation);
			}
			else
			{
				this.canvas.MultiplyTransform(RotateShape(this.transform));
			}
		}
	}

	private Matrix RotateShape(WorksheetShapeBase shape)
	{
		int num;
		float cx, cy;
		bool sideways;
		Matrix result = new Matrix();
		num = shape.Rotation;
		sideways = (45 <= num && num < 135) || (225 <= num && num < 315);
		if (sideways)
		{
			cx = shape.Top + shape.Height / 2f;
			cy = shape.Left + shape.Width / 2f;
		}
		else
		{
			cx = shape.Left + shape.Width / 2f;
			cy = shape.Top + shape.Height / 2f;
		}
		result.RotateAt(num, new PointF(cx, cy));
		if (sideways)
		{
			result.Translate(shape.Height / 2f - shape.Width / 2f, shape.Width / 2f - shape.Height / 2f);
		}
		return result;
	}

	/// <summary>
	/// Create Path
	/// </summary>
	/// <param name="rect"></param>
	/// <returns></returns>
	internal virtual GraphicsPath CreateOutline(RectangleF rect)
	{
		return new GraphicsPath();
	}

	/// <summary>
	/// Draw the outline of the shape.
	/// </summary>
	/// <param name="g"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	internal virtual void DrawOutline(RenderContext2 g, float x, float y, float width, float height)
	{
		RectangleF rect;
		GraphicsPath path;
		SmoothingMode smooth;
		Pen pen;

		rect = new RectangleF(x, y, width, height);
		path = CreateOutline(rect);
		this.transform.Path = path;

		smooth = g.SmoothingMode;
		pen = BrushFactory3.ToPen(this.transform.LineFormat);
		if (this.transform.LineFormat.Weight >= 2f)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.SmoothingMode = SmoothingMode.HighQuality;
		}
		g.DrawPath(pen, path);
		g.SmoothingMode = smooth;
	}

	/// <summary>
	/// Fill the Shape Color.
	/// </summary>
	/// <param name="g"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	internal virtual void DrawFill(RenderContext2 g, float x, float y, float width, float height)
	{
		RectangleF rect;
		GraphicsPath path;
		SmoothingMode smooth;
		Brush brush;

		rect = new RectangleF(x, y, width, height);
		path = CreateOutline(rect);
		smooth = g.SmoothingMode;
		brush = BrushFactory3.ToBrush(this.transform.Interior, path);

		g.SmoothingMode = SmoothingMode.AntiAlias;
		g.SmoothingMode = SmoothingMode.HighQuality;
		g.FillPath(brush, path);
		g.SmoothingMode = smooth;
	}

	/// <summary>
	/// Create new Rounded border
	/// </summary>
	/// <returns></returns>
	internal GraphicsPath CreateCapsulePath(RectangleF rect)
	{
		GraphicsPath roundedRect = new GraphicsPath();
		try
		{
			float diameter;
			RectangleF arcRect;
			if (rect.Width > rect.Height)
			{
				diameter = rect.Height;
				SizeF sizeF = new SizeF(diameter, diameter);
				arcRect = new RectangleF(rect.Location, sizeF);
				roundedRect.AddArc(arcRect, 90, 180);
				arcRect.X = rect.Right - diameter;
				roundedRect.AddArc(arcRect, 270, 180);
			}
			else if (rect.Width < rect.Height)
			{
				diameter = rect.Width;
				SizeF sizeF2 = new SizeF(diameter, diameter);
				arcRect = new RectangleF(rect.Location, sizeF2);
				roundedRect.AddArc(arcRect, 180, 180);
				arcRect.Y = rect.Bottom - diameter;
				roundedRect.AddArc(arcRect, 0, 180);
			}
			else
			{
				roundedRect.AddEllipse(rect);
			}
		}
		catch
		{
			roundedRect.AddEllipse(rect);
		}
		finally
		{
			roundedRect.CloseFigure();
		}
		return roundedRect;
	}

	internal virtual void Draw()
	{
		if (!this.transform.Interior.IsNone)
		{
			this.DrawFill(this.canvas, this.left, this.top, this.transform.Bounds.Width, this.transform.Bounds.Height);
		}
		if (!this.transform.LineFormat.IsNone)
		{
			this.DrawOutline(this.canvas, this.left, this.top, this.transform.Bounds.Width, this.transform.Bounds.Height);
		}
		this.DrawText();
	}

	internal virtual void DrawText()
	{
		RectangleF rect;
		float indent;
		float diff;
		TokenKind7 alignment;

		rect = this.transform.Bounds;
		if (!this.transform.LineFormat.IsNone)
		{
			rect.Inflate(-(this.transform.LineFormat.Weight / 2f), -(this.transform.LineFormat.Weight / 2f));
		}
		indent = BrushFactory3.GetTextIndent(this.transform.TextSize);
		alignment = this.transform.TextAlignment;
		if (alignment == TokenKind7.Left || alignment == TokenKind7.Distributed)
		{
			rect.X += indent;
		}
		else if (alignment == TokenKind7.None || alignment == TokenKind7.Right)
		{
			rect.Width -= indent;
		}

		if (rect.Height < this.transform.TextSize.Height)
		{
			diff = (this.transform.TextSize.Height - rect.Height) / 2f;
			rect = new RectangleF(rect.X, rect.Y - diff, rect.Width, this.transform.TextSize.Height);
		}

		BrushFactory3.DrawText(this.canvas, this.transform, rect, this.transform.Text, this.transform.TextFont, this.transform.TextSize, this.transform.TextFormat, this.transform.TextAlignment, this.transform.VerticalAlignment);
	}

	private void Rotate(int angle)
	{
		RectangleF rect = new RectangleF(this.left, this.top, this.transform.Bounds.Width, this.transform.Bounds.Height);
		PointF center = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
		this.canvas.TranslateTransform(center.X, center.Y);
		this.canvas.RotateTransform(angle);
		this.canvas.TranslateTransform(-center.X, -center.Y);
	}

	internal Matrix CreateTransformMatrix(WorksheetShapeBase shape)
	{
		int rotation;
		float cx, cy;
		bool sideways;
		Matrix result;

		rotation = shape.Rotation;
		sideways = (45 <= rotation && rotation < 135) || (225 <= rotation && rotation < 315);
		if (sideways)
		{
			cx = shape.Top + shape.Height / 2f;
			cy = shape.Left + shape.Width / 2f;
		}
		else
		{
			cx = shape.Left + shape.Width / 2f;
			cy = shape.Top + shape.Height / 2f;
		}

		result = new Matrix(shape.FlipH ? -1 : 1, 0f, 0f, shape.FlipV ? -1 : 1, shape.FlipH ? cx * 2f : 0f, shape.FlipV ? cy * 2f : 0f);
		result.RotateAt(shape.FlipH ^ shape.FlipV ? -rotation : rotation, new PointF(cx, cy));
		if (sideways)
		{
			if (shape.IsTextBox || shape.IsPicture)
			{
				if (rotation == 270 && !shape.FlipV && !shape.FlipH)
				{
					result.Translate(shape.Height / 2f - shape.Width / 2f, shape.Left + shape.Width / 2f);
				}
			}
			else
			{
				result.Translate(shape.Height / 2f - shape.Width / 2f, shape.Width / 2f - shape.Height / 2f);
			}
		}
		return result;
	}


	#region IDisposable

	/// <summary>
	/// 
	/// </summary>
	/// <param name="disposing"></param>
	protected virtual void Dispose3(bool disposing)
	{
		if (!this.disposed)
		{
			this.disposed = true;
		}
	}

	~ShapeBase2()
	{
		this.Dispose3(true);
	}

	public void Dispose()
	{
		this.Dispose3(true);
		GC.SuppressFinalize(this);
	}

	#endregion
}

/// <summary>
/// Double wave shape.
/// </summary>
internal class Wedge : ShapeBase2
{
	/// <summary>
	/// 
	/// </summary>
	/// <param name="g"></param>
	/// <param name="offsetX"></param>
	/// <param name="offsetY"></param>
	/// <param name="shapebase"></param>
	internal Wedge(RenderContext2 g, float offsetX, float offsetY, WorksheetShapeBase shapebase) : base(g, offsetX, offsetY, shapebase)
	{
	}

	/// <summary>
	/// Create wedge Path
	/// </summary>
	/// <returns></returns>
	internal override GraphicsPath CreateOutline(RectangleF rect)
	{
		float x = this.transform.Left;
		float y = this.transform.Top;
		float width = this.transform.Width;
		float height = this.transform.Height;
		return CreateWedgePath(x, y, width, height);
	}


	/// <summary>
	/// 
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	/// <returns></returns>
	private GraphicsPath CreateWedgePath(float x, float y, float width, float height)
	{
		GraphicsPath path;
		float h;
		float w;
		float span;

		path = new GraphicsPath();
		h = 0f;
		w = 0f;
		if (this.transform.LineDataCore == null || this.transform.LineDataCore.AdjustValue.Count <= 0)
		{
			w = 12500f * height / AdjustmentScale;
			h = 0f * width / AdjustmentScale;
		}
		else
		{
			w = System.Convert.ToSingle(this.transform.LineDataCore.AdjustValue[0]) * height / AdjustmentScale;
			h = this.transform.LineDataCore.AdjustValue.Count > 1 ? System.Convert.ToSingle(this.transform.LineDataCore.AdjustValue[1]) * width / AdjustmentScale : 0f;
		}
		span = width - 2 * System.Math.Abs(h);

		bool mirrored = false;
		if (this.transform.FlipH != this.transform.FlipV)
		{
			mirrored = true;
		}

		#region draw path
		if (h >= 0f)
		{
			path.AddBezier(x, y + w, x + span / 2, y - 2 * w, x + 1 * span / 2, y + 4 * w, x + span, y + w);
			path.AddBezier(x + width, y + height - w, x + 2 * System.Math.Abs(h) + 1 * span / 2, y + height + 2 * w,
						   x + 2 * System.Math.Abs(h) + span / 2, y + height - 4 * w, x + 2 * System.Math.Abs(h), y + height - w);
			path.CloseFigure();
		}
		else
		{
			path.AddBezier(x + 2 * System.Math.Abs(h), y + w, x + 2 * System.Math.Abs(h) + span / 2, y - 2 * w, x + 2 * System.Math.Abs(h) + span / 2, y + 4 * w, x + width, y + w);
			path.AddBezier(x + span, y + height - w, x + span / 2, y + height + 2 * w,
						   x + span / 2, y + height - 4 * w, x, y + height - w);
			path.CloseFigure();
		}
		#endregion

		if (mirrored)
		{
			using (Matrix flip = new Matrix(-1, 0, 0, 1, 2 * x + width, 0))
			{
				path.Transform(flip);
			}
		}
		return path;
	}
}
