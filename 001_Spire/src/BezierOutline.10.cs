/*
 * Fills ribbon and wedge polygons for a chart made of categories, where each category is an IList
 * of PointF[] pairs (index 0 and index 1 are the two edges of a value). BuildRibbons makes three
 * passes: it draws wedges along segments where the first and last categories cross or overlap,
 * then end caps joining neighbouring categories, then one side polygon per pair of neighbouring
 * categories. Each shape goes to the data point's amhy() style and amhz(). SegmentsCross and
 * FindCrossingPoints compare the same segment, from index-1 to index, of two categories.
 */
using System.IO.Compression;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Drawing;

internal partial struct BezierOutline
{
    private static void BuildRibbons(RenderContext3 context, ChartModel chart, DataPoint[] points, IList categories)
    {
        IList vc;                           //the values.
        IList vc2;                          //the values after the values parameter.
        // With fewer than two categories nothing is drawn, since every later pass pairs category
        // i-1 with category i.
        if(categories.Count >= 2)
        {
            vc=(IList)categories[0];
        }
        else
        {
            return;
        }
        IList categoryPointsLast=(IList)categories[categories.Count-1];
        PointF[] pointsflb;
        PointF[] pointsbfl;
        int vainc;

        // Starts at 1 because each step looks at the segment between value ij-1 and value ij.
        for (int ij = 1; ij < vc.Count; ij++)
        {
            if(chart.__n5f9c4ab08cac7457e9111a30()<0)
            {
                chart.agha().__n2c624232cdd221771294dfbb();
                continue;
            }
            int lastIndex = categories.Count -1;
            // Every wedge in this pass uses points[lastIndex-1], the data point that owns the last
            // ribbon.
            DataPoint drawingcategoryslice = points[lastIndex -1];
            PathStyle shdw = drawingcategoryslice.amhy();
            PointF[] inner;
            // inner receives the crossing points on the index-0 and index-1 edges, and smallWedge
            // is true only when the index-0 edges intersect.
            bool smallWedge = FindCrossingPoints(categoryPointsLast, vc, ij, out inner);
            if(chart.agha().__n2c624232cdd221771294dfbb())
            {
                if(!smallWedge)
                {
                    continue;
                }
                IList lastPoints=(IList)categories[lastIndex];
                PointF[] wedgea=new PointF[4];
                PointF[] edge=(PointF[])lastPoints[ij-1];
                // If the crossing lies at or below the last category's edge (greater or equal Y),
                // the first category's edge is used instead, so the wedge runs from the upper edge
                // down to the crossing.
                if(inner[0].Y>=edge[0].Y)
                {
                    edge=(PointF[])vc[ij-1];
                }
                // The quad runs edge[0], edge[1], inner[1], inner[0], joining the chosen edge to
                // the crossing line without self-intersection.
                wedgea[0]=edge[0];
                wedgea[1]=edge[1];
                wedgea[2]=inner[1];
                wedgea[3]=inner[0];
                GraphicsPath wedge=new GraphicsPath();
                wedge.AddPolygon(wedgea);
                shdw.__n5feceb66ffc86f38d952786c(wedge,0.6666667f);
                drawingcategoryslice.amhz().__n5feceb66ffc86f38d952786c(wedge);

                // The second wedge repeats the same choice at value ij, closing the other side of
                // the crossing.
                edge=(PointF[])lastPoints[ij];
                if(inner[0].Y>=edge[0].Y)
                {
                    edge=(PointF[])vc[ij];
                }
                wedgea[0]=edge[0];
                wedgea[1]=edge[1];
                wedgea[2]=inner[1];
                wedgea[3]=inner[0];
                GraphicsPath t=new GraphicsPath();
                t.AddPolygon(wedgea);
                shdw.__n5feceb66ffc86f38d952786c(t,0.6666667f);
                drawingcategoryslice.amhz().__n5feceb66ffc86f38d952786c(t);
            }
            else if(SegmentsCross(categoryPointsLast, vc, ij))
            {
                // Reached when the last category lies above the first at both ends of the segment,
                // and it fills the last category's band between values ij-1 and ij.
                IList lastPoints=(IList)categories[lastIndex];
                PointF[] wa=new PointF[4];
                PointF[] edge=(PointF[])lastPoints[ij-1];
                wa[0]=edge[0];
                wa[1]=edge[1];
                edge=(PointF[])lastPoints[ij];
                wa[2]=edge[1];
                wa[3]=edge[0];
                GraphicsPath t=new GraphicsPath();
                t.AddPolygon(wa);
                shdw.__n5feceb66ffc86f38d952786c(t,0.6666667f);
                drawingcategoryslice.amhz().__n5feceb66ffc86f38d952786c(t);
            }
        }

        for(int ribbon=1;ribbon<categories.Count;ribbon++)
        {
            DataPoint si=points[ribbon-1];
            PathStyle vfinio=si.amhy();
            vc=(IList)categories[ribbon-1];
            vc2=(IList)categories[ribbon];
            // Picks the cap end: for a value of 200 the first entry of each category is joined,
            // and for 90 the last entry is joined.
            if(chart.__n785f3ec7eb32f30b90cd0fcf()>180)
            {
                pointsflb=(PointF[])vc[0];
                pointsbfl=(PointF[])vc2[0];
            }
            else
            {
                pointsflb=(PointF[])vc[vc.Count-1];
                pointsbfl=(PointF[])vc2[vc2.Count-1];
            }
            // Cap quad: front/back of category ribbon-1, then back/front of category ribbon, so
            // the outline goes around rather than across.
            PointF[] build=new PointF[4];
            build[0]=pointsflb[0];
            build[1]=pointsflb[1];
            build[2]=pointsbfl[1];
            build[3]=pointsbfl[0];
            GraphicsPath path=new GraphicsPath();
            path.AddPolygon(build);
            vfinio.__n5feceb66ffc86f38d952786c(path,0.5f);
            si.amhz().__n5feceb66ffc86f38d952786c(path);
        }

        for(int valnc=1;valnc<categories.Count;valnc++)
        {
            DataPoint si=points[valnc-1];
            PathStyle vfinio;
            vfinio=si.amhy();
            vc=(IList)categories[valnc-1];
            vc2=(IList)categories[valnc];
            // Holds both categories' points. With 3 values, slots 0,1,2 come from vc and 5,4,3
            // from vc2, so the outline walks along one category and back along the next. Both
            // categories are assumed to hold the same number of entries.
            vainc=vc2.Count*2;
            PointF[] stuff=new PointF[vainc];
            for(int valueiterator=0;valueiterator<vc.Count;valueiterator++)
            {
                pointsflb=(PointF[])vc[valueiterator];
                pointsbfl=(PointF[])vc2[valueiterator];
                int side;
                // For example, 90 or 360 gives side 0, 200 gives side 1, and 300 falls through to
                // side 0.
                if(chart.__n785f3ec7eb32f30b90cd0fcf()<=90 || chart.__n785f3ec7eb32f30b90cd0fcf()==360)
                {
                    side=0;
                }
                else if(chart.__n785f3ec7eb32f30b90cd0fcf()<=270 || chart.__n785f3ec7eb32f30b90cd0fcf()>=360)
                {
                    side=1;
                }
                else
                {
                    side=0;
                }
                stuff[valueiterator]=pointsflb[side];
                stuff[vainc-valueiterator-1]=pointsbfl[side];
            }
            GraphicsPath path=new GraphicsPath();
            path.AddPolygon(stuff);
            vfinio.__n5feceb66ffc86f38d952786c(path);
            si.amhz().__n5feceb66ffc86f38d952786c(path);
        }
    }

    /// <summary>
    /// Compares only the index-0 edge points. The result is true only when the outer list has the
    /// smaller Y at both ends, and equal Y gives false.
    /// </summary>
    private static bool SegmentsCross(IList outerPoints, IList innerPoints, int index)
    {
        PointF op1,op2,ip1,ip2;
        op1=((PointF[])outerPoints[index-1])[0];
        op2=((PointF[])outerPoints[index])[0];
        ip1=((PointF[])innerPoints[index-1])[0];
        ip2=((PointF[])innerPoints[index])[0];
        if(op1.Y<ip1.Y && op2.Y<ip2.Y)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Intersects the index-0 edges and then the index-1 edges of the two categories. The return
    /// value reflects only the index-0 intersection.
    /// </summary>
    private static bool FindCrossingPoints(IList outerPoints, IList innerPoints, int index, out PointF[] crossing)
    {
        PointF op1=((PointF[])outerPoints[index-1])[0];
        PointF op2=((PointF[])outerPoints[index])[0];
        PointF ip1=((PointF[])innerPoints[index-1])[0];
        PointF ip2=((PointF[])innerPoints[index])[0];
        PointF of1;
        PointF of2;
        bool found=FindIntersection(op1,op2,ip1,ip2,out of1);

        op1=((PointF[])outerPoints[index-1])[1];
        op2=((PointF[])outerPoints[index])[1];
        ip1=((PointF[])innerPoints[index-1])[1];
        ip2=((PointF[])innerPoints[index])[1];
        FindIntersection(op1,op2,ip1,ip2,out of2);
        //these two points are recorded into the points array.
        crossing=new PointF[2];
        crossing[0]=of1;
        crossing[1]=of2;
        return found;
    }
}
