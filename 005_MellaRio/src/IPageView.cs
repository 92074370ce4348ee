/*
 * Describes a chart page view: its position and size, the axes, title, legend, plot and chart
 * areas, walls, floor, data table and series it contains, its 3D view settings, and category,
 * value and label data held as ArrayLists. Each part comes back through a getter only, so a caller
 * changes a part by working on the returned object. Views returns an IViewCollection whose items
 * are IPageView again, so page views can nest.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Drawing;

/// <summary>
/// Through IGraphicsHolder, every page view also exposes get_Graphics, set_Graphics and Release, as
/// well as Dispose.
/// </summary>
internal interface IPageView : IDisposable, IGraphicsHolder
{
   // Properties
   [SpecialName]
   int get_Left();
   [SpecialName]
   void set_Left(int value);
   [SpecialName]
   int get_Top();
   [SpecialName]
   void set_Top(int value);
   [SpecialName]
   int get_Width();
   [SpecialName]
   void set_Width(int value);
   [SpecialName]
   int get_Height();
   [SpecialName]
   void set_Height(int value);
   /// <summary>
   /// All five axes share the IChartElement type, so code written for one axis works on any of
   /// them.
   /// </summary>
   [SpecialName]
   IChartElement get_CategoryAxis();
   [SpecialName]
   IChartElement get_ValueAxis();
   [SpecialName]
   IChartElement get_SecondaryCategoryAxis();
   [SpecialName]
   IChartElement get_SecondaryValueAxis();
   [SpecialName]
   IChartElement get_DepthAxis();
   [SpecialName]
   ITextBlock get_TitleBlock();
   [SpecialName]
   ChartKind get_ChartKind();
   [SpecialName]
   void set_ChartKind(ChartKind value);
   [SpecialName]
   IFormatOwner get_ChartFormat();
   [SpecialName]
   IViewStyle get_PlotArea();
   [SpecialName]
   ITextStyle2 get_Legend();
   [SpecialName]
   IGridSettings get_DataTable();
   [SpecialName]
   IShapeCollection get_Series();
   [SpecialName]
   IViewStyle get_ChartArea();
   [SpecialName]
   IFormatHolder get_Walls();
   /// <summary>
   /// Floor and BackWall return IFormatOwner, while Walls returns IFormatHolder, so the three are
   /// not interchangeable.
   /// </summary>
   [SpecialName]
   IFormatOwner get_Floor();
   [SpecialName]
   IFormatOwner get_BackWall();
   [SpecialName]
   int get_StyleIndex();
   [SpecialName]
   void set_StyleIndex(int value);
   [SpecialName]
   bool get_HasLegend();
   [SpecialName]
   void set_HasLegend(bool value);
   /// <summary>
   /// Rotation, Elevation, Perspective and the percent and gap values are plain ints, and the
   /// interface sets no range for them.
   /// </summary>
   [SpecialName]
   int get_Rotation();
   [SpecialName]
   void set_Rotation(int value);
   [SpecialName]
   int get_Elevation();
   [SpecialName]
   void set_Elevation(int value);
   [SpecialName]
   int get_Perspective();
   [SpecialName]
   void set_Perspective(int value);
   [SpecialName]
   int get_HeightPercent();
   [SpecialName]
   void set_HeightPercent(int value);
   [SpecialName]
   int get_DepthPercent();
   [SpecialName]
   void set_DepthPercent(int value);
   [SpecialName]
   int get_GapDepth();
   [SpecialName]
   void set_GapDepth(int value);
   [SpecialName]
   bool get_RightAngleAxes();
   [SpecialName]
   void set_RightAngleAxes(bool value);
   [SpecialName]
   bool get_AutoScaling();
   [SpecialName]
   void set_AutoScaling(bool value);
   [SpecialName]
   bool get_WallsAndGridlines2D();
   [SpecialName]
   void set_WallsAndGridlines2D(bool value);
   [SpecialName]
   bool get_HasPlotArea();
   [SpecialName]
   void set_HasPlotArea(bool value);
   [SpecialName]
   bool get_HasDataTable();
   [SpecialName]
   void set_HasDataTable(bool value);
   [SpecialName]
   bool get_PlotVisibleOnly();
   [SpecialName]
   void set_PlotVisibleOnly(bool value);
   /// <summary>
   /// Each IPageView in this collection has its own Views, so a traversal should not assume a fixed
   /// depth.
   /// </summary>
   [SpecialName]
   IViewCollection get_Views();
   [SpecialName]
   bool get_SizeWithWindow();
   [SpecialName]
   void set_SizeWithWindow(bool value);
   [SpecialName]
   void set_Name(string value);
   [SpecialName]
   string get_Name();
   /// <summary>
   /// Size has only a getter, while Width and Height are set separately; the interface does not tie
   /// these together.
   /// </summary>
   [SpecialName]
   Size get_Size();
   void Refresh();
   void SetPalette(Color[] colors);
   [SpecialName]
   FormatSettings2 get_FormatSettings();
   [SpecialName]
   void set_FormatSettings(FormatSettings2 value);

   /// <summary>
   /// Categories, Values and Labels are untyped ArrayLists, so the compiler checks neither the type
   /// of their elements nor that their lengths match.
   /// </summary>
   [SpecialName]
   ArrayList get_Categories();
   [SpecialName]
   void set_Categories(ArrayList value);
   [SpecialName]
   ArrayList get_Values();
   [SpecialName]
   void set_Values(ArrayList value);
   [SpecialName]
   ArrayList get_Labels();
   [SpecialName]
   void set_Labels(ArrayList value);
}
