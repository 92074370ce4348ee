/// <summary>
/// Draws one shape on the host's canvas. The drawing method reads the host's position and size and
/// turns on anti-aliasing. It then derives two adjustment values from the host's parameter list.
/// These values join the class's static vertex, segment, formula and text-rectangle tables in a
/// ShapeGeometry on a 21600 by 21600 grid, which a ShapeRenderer6 uses, together with the host's
/// style data, to draw the shape.
/// </summary>
internal class CellPart89 : ShapeBase {
internal const int UnsetValue = int.MinValue;
private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[]  {
new System.Drawing.Point(0, 0), 
new System.Drawing.Point(21600, 21600), 
new System.Drawing.Point(int.MinValue + 4, int.MinValue + 3), 
new System.Drawing.Point(int.MinValue + 2, int.MinValue + 3), 
new System.Drawing.Point(int.MinValue + 5, int.MinValue + 5), 
new System.Drawing.Point(int.MinValue + 6, int.MinValue + 6), 
new System.Drawing.Point(int.MinValue + 2, int.MinValue + 3), 
new System.Drawing.Point(int.MinValue + 4, int.MinValue + 3), 
new System.Drawing.Point(0, 0), 
new System.Drawing.Point(21600, 21600)
}
;
/// <summary>
/// These are the defaults. The drawing method replaces this array whenever the host has at least
/// one parameter, and the replacement stays for later calls.
/// </summary>
private int[] adjustValues = new int[]  {11796480, 5400}
;
private static readonly ushort[] segmentInfo = new ushort[]  {41988, 42244, 24576, 32768}
;
private static readonly System.Drawing.Point[] textRects = new System.Drawing.Point[]  {
new System.Drawing.Point(10800, int.MinValue + 15), 
new System.Drawing.Point(int.MinValue + 12, int.MinValue + 13), 
new System.Drawing.Point(10800, int.MinValue + 16), 
new System.Drawing.Point(int.MinValue + 14, int.MinValue + 13)
}
;
private static readonly PathCommand2[] formulas = new PathCommand2[]  {
new PathCommand2(16394, 10800, 327, 0), 
new PathCommand2(16393, 10800, 327, 0), 
new PathCommand2(8192, 1024, 10800, 0), 
new PathCommand2(8192, 1025, 10800, 0), 
new PathCommand2(32768, 21600, 0, 1026), 
new PathCommand2(32768, 10800, 0, 328), 
new PathCommand2(16384, 10800, 328, 0), 
new PathCommand2(24586, 1029, 327, 0), 
new PathCommand2(24585, 1029, 327, 0), 
new PathCommand2(24586, 1035, 327, 0), 
new PathCommand2(24585, 1035, 327, 0), 
new PathCommand2(16386, 10800, 328, 0), 
new PathCommand2(8192, 1033, 10800, 0), 
new PathCommand2(8192, 1034, 10800, 0), 
new PathCommand2(32768, 21600, 0, 1036), 
new PathCommand2(8198, 1024, 21600, 0), 
new PathCommand2(57350, 1024, 1030, 1029)}
;internal CellPart89(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style) {
}
internal override void __n5feceb66ffc86f38d952786c() {
// The host's coordinates are cut to whole numbers, and the same integers feed both the bounds
// rectangle and the renderer.
int left = (int)ShapeHost.ausp();
int top = (int)ShapeHost.ausr();
int width = (int)ShapeHost.ausm();
int height = (int)ShapeHost.auso();
System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);

Canvas.__n8527a891e224136950ff32ca();

Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

int adjust1, adjust2;
adjust1 = 0;
adjust2 = 0;

// With no parameters, the current adjustValues array is kept. A parameter keyed 327 supplies the
// first value and one keyed 328 the second, and a value that is absent falls back to 11796480 or
// 5400.
if (ShapeHost.ausc.agss.Count > 0)
{
switch (ShapeHost.ausc.agss.Count)
{
// If the single parameter has neither key, both values stay 0 and replace the defaults.
case 1: 
if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327)
{
adjust1 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
adjust2 = 5400;
}
else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 328)
{
adjust1 = 11796480;
adjust2 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
}
break;
// Only these three key pairs, in this order, are read. Any other pair leaves both values at 0, and
// the value of a 329 entry is never used.
case 2: 
if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 328)
{
adjust1 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
adjust2 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[1]).xze());
}
else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 329)
{
adjust1 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
adjust2 = 5400;
}
else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 328 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 329)
{
adjust1 = 11796480;
adjust2 = System.Convert.ToInt32(((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
}
break;
// Three or more parameters restore both defaults and ignore every parameter value.
default: 
adjust1 = 11796480;
adjust2 = 5400;
break;
}
adjustValues = new int[] { adjust1, adjust2 };
}

// The geometry takes adjustValues here, so the switch above must finish first.
ShapeGeometry geometry = new ShapeGeometry(vertices, segmentInfo, formulas, adjustValues, (PointPair[])null, 21600, 21600, int.MinValue, int.MinValue, textRects);
if (ShapeHost.ausw().xzb())
ShapeHost.ausw().xyz(System.Drawing.Color.White);
ShapeRenderer6 renderer = new ShapeRenderer6((ShapeKind3)95, left, top, width, height, ShapeHost.ausx().ayei(), ShapeHost.ausx().ayem(), ShapeHost.ausw().xza(), geometry);

renderer.amyq((float)ShapeHost.aust());

renderer.amyq(Canvas, ShapeHost, bounds);
}
}
