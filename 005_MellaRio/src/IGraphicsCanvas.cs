/*
 * Declares a drawing surface whose members mostly follow the parameter lists of
 * System.Drawing.Graphics overloads, each under its own name instead of an overload: stroking,
 * filling, images, text drawing and measuring, clipping, transforms, and page and quality
 * settings. Beyond Graphics it adds an ITextMeasurer stored through GetBuffer and SetBuffer,
 * Reset, ToBitmap, FillBackground, and BeginFrame and EndFrame. Clip can also be copied or
 * combined from another IGraphicsCanvas, so code can work with canvases without reaching a
 * Graphics object. SaveState returns the GraphicsState that Restore later takes back.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.CompilerServices;

internal interface IGraphicsCanvas
{
	[SpecialName]
	ITextMeasurer GetBuffer();

	[SpecialName]
	void SetBuffer(ITextMeasurer measurer);

	void Reset();

	Bitmap ToBitmap();

	void FillBackground(Color color);

	void BeginFrame();

	void EndFrame();

	/// <summary>
	/// DrawArcRect, DrawArcRectF, DrawArcInts and DrawArcFloats take the four parameter shapes of
	/// Graphics.DrawArc; only DrawArcInts takes its angles as int.
	/// </summary>
	void DrawArcRect(Pen pen, Rectangle rect, float startAngle, float sweepAngle);

	void DrawArcRectF(Pen pen, RectangleF rect, float startAngle, float sweepAngle);

	void DrawArcInts(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle);

	void DrawArcFloats(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle);

	/// <summary>
	/// Four single points, the shape of Graphics.DrawBezier, unlike the DrawCurve members that take
	/// a point array.
	/// </summary>
	void DrawCurvePoints(Pen pen, Point pt1, Point pt2, Point pt3, Point pt4);

	void DrawCurvePointsF(Pen pen, PointF pt1, PointF pt2, PointF pt3, PointF pt4);

	void DrawBezierFloats(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4);

	void DrawPolyline(Pen pen, Point[] points);

	void DrawPolylineF(Pen pen, PointF[] points);

	void DrawPolygon(Pen pen, Point[] points);

	void DrawPolygonF(Pen pen, PointF[] points);

	/// <summary>
	/// Tension plus FillMode gives the parameter shape of the fullest Graphics.DrawClosedCurve
	/// overload.
	/// </summary>
	void DrawClosedCurveFill(Pen pen, Point[] points, float tension, FillMode fillMode);

	void DrawClosedCurveFillF(Pen pen, PointF[] points, float tension, FillMode fillMode);

	void DrawCurve(Pen pen, Point[] points);

	void DrawCurveF(Pen pen, PointF[] points);

	void DrawCurveTension(Pen pen, Point[] points, float tension);

	void DrawCurveTensionF(Pen pen, PointF[] points, float tension);

	/// <summary>
	/// This PointF form is the only segment form without tension; the Point[] segment form below
	/// must always be given one.
	/// </summary>
	void DrawCurveSegment(Pen pen, PointF[] points, int offset, int segmentCount);

	void DrawCurveSegmentInts(Pen pen, Point[] points, int offset, int segmentCount, float tension);

	void DrawCurveSegmentFloats(Pen pen, PointF[] points, int offset, int segmentCount, float tension);

	void DrawRectangleOutline(Pen pen, Rectangle rect);

	void DrawRectangleOutlineF(Pen pen, RectangleF rect);

	void DrawRectInts(Pen pen, int x, int y, int width, int height);

	void DrawRectFloats(Pen pen, float x, float y, float width, float height);

	void DrawImageAt(Image image, Point point);

	void DrawImageAtF(Image image, PointF point);

	void DrawImageRect(Image image, Rectangle rect);

	void DrawImageRectF(Image image, RectangleF rect);

	void DrawImageXY(Image image, int x, int y);

	void DrawImageXYF(Image image, float x, float y);

	void DrawImageBox(Image image, int x, int y, int width, int height);

	void DrawImageBoxF(Image image, float x, float y, float width, float height);

	void DrawImageScaled(Image image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit);

	void DrawImageScaledInts(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit);

	void DrawImageCropped(Image image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit);

	void DrawImageCroppedF(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit);

	void DrawImageAttributes(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttributes);

	/// <summary>
	/// The optional indices default to -1; defaults on an interface member are read from this
	/// declaration at each call site that goes through IGraphicsCanvas, so such callers get -1
	/// whatever an implementation declares.
	/// </summary>
	void DrawLine(Pen pen, Point pt1, Point pt2, int startIndex = -1, int endIndex = -1);

	void DrawLineF(Pen pen, PointF pt1, PointF pt2, int startIndex = -1, int endIndex = -1);

	void DrawLineInts(Pen pen, int x1, int y1, int x2, int y2, int startIndex = -1, int endIndex = -1);

	void DrawLineFloats(Pen pen, float x1, float y1, float x2, float y2, int startIndex = -1, int endIndex = -1);

	void DrawPoints(Pen pen, Point[] points);

	void DrawPointsF(Pen pen, PointF[] points);

	/// <summary>
	/// Unlike the DrawLine members, both indices here are required; DrawPathSimple takes none.
	/// </summary>
	void DrawPathOffset(Pen pen, GraphicsPath path, int startIndex, int endIndex);

	void DrawPathSimple(Pen pen, GraphicsPath path);

	/// <summary>
	/// Besides the rectangle it takes a start and sweep angle, the parameter shape of
	/// Graphics.DrawArc and DrawPie rather than DrawEllipse, so callers must pass both angles.
	/// </summary>
	void DrawEllipseRect(Pen pen, Rectangle rect, float startAngle, float sweepAngle);

	void DrawEllipseRectF(Pen pen, RectangleF rect, float startAngle, float sweepAngle);

	void DrawEllipseInts(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle);

	void DrawEllipseFloats(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle);

	void DrawPolyBezier(Pen pen, Point[] points);

	void DrawPolyBezierF(Pen pen, PointF[] points);

	void DrawRectOutline(Pen pen, Rectangle rect);

	void DrawRectOutlineInts(Pen pen, int x, int y, int width, int height);

	void DrawRectOutlineFloats(Pen pen, float x, float y, float width, float height);

	void DrawRectangles(Pen pen, Rectangle[] rects);

	void DrawRectanglesF(Pen pen, RectangleF[] rects);

	/// <summary>
	/// Text members come in point forms (PointF or x and y) and box forms (Rectangle or
	/// RectangleF), with or without a StringFormat; only DrawStringWithLayout adds a
	/// TextDecoration.
	/// </summary>
	void DrawStringAt(string text, Font font, Brush brush, PointF point);

	void DrawStringRectF(string text, Font font, Brush brush, RectangleF rect);

	void DrawStringRect(string text, Font font, Brush brush, Rectangle rect);

	void DrawStringFormatted(string text, Font font, Brush brush, PointF point, StringFormat format);

	void DrawStringWithLayout(string text, Font font, TextDecoration decoration, Brush brush, PointF point, StringFormat format);

	void DrawStringFormattedRectF(string text, Font font, Brush brush, RectangleF rect, StringFormat format);

	void DrawStringFormattedRect(string text, Font font, Brush brush, Rectangle rect, StringFormat format);

	void DrawStringXY(string text, Font font, Brush brush, float x, float y);

	void DrawStringXYFormatted(string text, Font font, Brush brush, float x, float y, StringFormat format);

	void SetClipRectangle(Rectangle rect);

	void ApplyClipRegion(Region region);

	void FillPolygonBrush(Brush brush, Point[] points);

	void FillPolygonBrushF(Brush brush, PointF[] points);

	void FillPolygonMode(Brush brush, Point[] points, FillMode fillMode);

	void FillPolygonModeF(Brush brush, PointF[] points, FillMode fillMode);

	/// <summary>
	/// FillMode plus tension is the parameter shape of Graphics.FillClosedCurve, unlike the plain
	/// FillPolygon members.
	/// </summary>
	void FillPolygonModeSpan(Brush brush, Point[] points, FillMode fillMode, float tension);

	void FillPolygonModeSpanF(Brush brush, PointF[] points, FillMode fillMode, float tension);

	void FillRect(Brush brush, Rectangle rect);

	void FillRectF(Brush brush, RectangleF rect);

	void FillRectInts(Brush brush, int x, int y, int width, int height);

	void FillRectFloats(Brush brush, float x, float y, float width, float height);

	void FillPath(Brush brush, GraphicsPath path);

	/// <summary>
	/// The FillEllipse members take start and sweep angles, the parameter shape of
	/// Graphics.FillPie.
	/// </summary>
	void FillEllipseRect(Brush brush, Rectangle rect, float startAngle, float sweepAngle);

	void FillEllipseInts(Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle);

	void FillEllipseFloats(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle);

	void FillPolygon(Brush brush, Point[] points);

	void FillPolygonF(Brush brush, PointF[] points);

	void FillPolygonWithMode(Brush brush, Point[] points, FillMode fillMode);

	void FillPolygonWithModeF(Brush brush, PointF[] points, FillMode fillMode);

	void FillRectangle(Brush brush, Rectangle rect);

	/// <summary>
	/// span defaults to -1f, read from this declaration at call sites that go through the
	/// interface; the Ints and Floats Span forms declare no span, so only this member can carry
	/// one.
	/// </summary>
	void FillRectangleFSpan(Brush brush, RectangleF rect, float span = -1f);

	void FillRectIntsSpan(Brush brush, int x, int y, int width, int height);

	void FillRectFloatsSpan(Brush brush, float x, float y, float width, float height);

	void FillRectangles(Brush brush, Rectangle[] rects);

	void FillRectanglesF(Brush brush, RectangleF[] rects);

	void FillRegion(Brush brush, Region region);

	void Flush();

	/// <summary>
	/// Takes the FlushIntention that Graphics.Flush accepts; Flush above takes no argument.
	/// </summary>
	void Synchronize(FlushIntention intention);

	Color GetNearestColor(Color color);

	void IntersectClip(Rectangle rect);

	void IntersectClipF(RectangleF rect);

	void IntersectClipRegion(Region region);

	bool IsPointVisible(Point point);

	bool IsPointVisibleF(PointF point);

	bool IsRectVisible(Rectangle rect);

	bool IsRectVisibleF(RectangleF rect);

	bool IsVisibleAt(int x, int y);

	bool IsVisibleAtF(float x, float y);

	bool IsVisibleRectInts(int x, int y, int width, int height);

	bool IsVisibleRectFloats(float x, float y, float width, float height);

	/// <summary>
	/// Shape of Graphics.MeasureCharacterRanges, where the ranges measured come from the
	/// StringFormat, one Region per range.
	/// </summary>
	Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format);

	SizeF MeasureString(string text, Font font);

	SizeF MeasureStringSize(string text, Font font, SizeF layoutArea);

	SizeF MeasureStringWidth(string text, Font font, int width);

	SizeF MeasureStringPoint(string text, Font font, PointF origin, StringFormat format);

	SizeF MeasureStringSizeFormat(string text, Font font, SizeF layoutArea, StringFormat format);

	SizeF MeasureStringIntFormat(string text, Font font, int width, StringFormat format);

	/// <summary>
	/// Besides the size, it hands back character and line counts through out parameters, which C#
	/// requires every normal return of an implementation to assign.
	/// </summary>
	SizeF MeasureStringFit(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled);

	void MultiplyTransform(Matrix matrix);

	/// <summary>
	/// Transform members with a MatrixOrder let the caller choose prepend or append; the forms
	/// without one leave the order to the implementation.
	/// </summary>
	void MultiplyTransformOrder(Matrix matrix, MatrixOrder order);

	void ResetTransform();

	void ResetClip();

	/// <summary>
	/// GraphicsState has no public constructor, so the state passed here comes from SaveState or a
	/// Graphics.Save call.
	/// </summary>
	void Restore(GraphicsState state);

	void RotateTransform(float angle);

	void RotateTransformOrder(float angle, MatrixOrder order);

	GraphicsState SaveState();

	void ScaleTransform(float scaleX, float scaleY);

	void ScaleTransformOrder(float scaleX, float scaleY, MatrixOrder order);

	void SetClipPath(GraphicsPath path);

	/// <summary>
	/// Takes another IGraphicsCanvas rather than a Graphics, so one canvas's clip can be taken over
	/// through the interface alone; CombineClipCanvas does the same with a CombineMode.
	/// </summary>
	void ClipFromCanvas(IGraphicsCanvas canvas);

	void ExcludeRect(Rectangle rect);

	void ExcludeRectF(RectangleF rect);

	void CombineClipPath(GraphicsPath path, CombineMode combineMode);

	void CombineClipCanvas(IGraphicsCanvas canvas, CombineMode combineMode);

	void CombineClipRect(Rectangle rect, CombineMode combineMode);

	void CombineClipRectF(RectangleF rect, CombineMode combineMode);

	void CombineClipRegion(Region region, CombineMode combineMode);

	/// <summary>
	/// Returns nothing, so the only declared output is the passed array, which the callee can
	/// overwrite because both sides refer to the same array object.
	/// </summary>
	void ConvertPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, Point[] points);

	void ConvertPointsF(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] points);

	/// <summary>
	/// Both int and float translation forms are declared; Graphics.TranslateTransform itself takes
	/// only floats.
	/// </summary>
	void TranslateTransform(int dx, int dy);

	void TranslateTransformF(float dx, float dy);

	/// <summary>
	/// Has the float parameter shape of Graphics.TranslateClip, not of TranslateTransform.
	/// </summary>
	void TranslateClipF(float dx, float dy);

	void TranslateTransformOrder(float dx, float dy, MatrixOrder order);

	[SpecialName]
	Region GetClipRegion();

	[SpecialName]
	void SetClipRegion(Region region);

	[SpecialName]
	RectangleF GetClipBounds();

	/// <summary>
	/// GetPageScale and GetPageScaleFactor are separate getters, while SetPageScale is the only
	/// page-scale setter.
	/// </summary>
	[SpecialName]
	float GetPageScale();

	[SpecialName]
	float GetDpiX();

	[SpecialName]
	bool GetIsClipEmpty();

	[SpecialName]
	bool GetIsVisibleClipEmpty();

	[SpecialName]
	GraphicsUnit GetPageUnit();

	[SpecialName]
	void SetPageUnit(GraphicsUnit unit);

	[SpecialName]
	float GetPageScaleFactor();

	[SpecialName]
	void SetPageScale(float scale);

	[SpecialName]
	Point GetRenderOrigin();

	[SpecialName]
	void SetRenderOrigin(Point origin);

	[SpecialName]
	SmoothingMode GetSmoothingMode();

	[SpecialName]
	void SetSmoothingMode(SmoothingMode mode);

	[SpecialName]
	TextRenderingHint GetTextRenderingHint();

	[SpecialName]
	void SetTextRenderingHint(TextRenderingHint hint);

	[SpecialName]
	Matrix GetTransform();

	[SpecialName]
	void SetTransform(Matrix matrix);

	[SpecialName]
	RectangleF GetVisibleClipBounds();

	[SpecialName]
	CompositingQuality GetCompositingQuality();

	[SpecialName]
	void SetCompositingQuality(CompositingQuality quality);

	[SpecialName]
	int GetTextContrast();

	[SpecialName]
	void SetTextContrast(int contrast);
}
