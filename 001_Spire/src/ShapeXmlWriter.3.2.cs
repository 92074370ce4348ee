/*
 * Writes a graphics path as XML elements from its line and fill. WritePathFill turns the path into
 * two data strings (main and tail) through GeometryWriter.WritePathData and writes one element for
 * each non-empty string, with the shape body from WriteShapeBody. A non-solid line is widened into
 * an outline and written again through a recursive call, filled with the pen's fill. Corner
 * gradients, and centre gradients without a path, go through WriteFillReference, which splits the
 * fill bounds into triangles around a vertex. Each triangle gets an angle, period and phase, kept
 * in ResourceRegistry.GradientKeys under a name built by FormatColorStops; idCounter and the
 * registries are shared across calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using Spire.Presentation.Collections;

    internal sealed partial class ShapeXmlWriter: ShapeWriterBase {
		/// <summary>
		/// Nothing is written when there is neither a visible line nor a non-empty fill; otherwise
		/// WriteElementStart comes first.
		/// </summary>
		public override void WritePathFill(System.Drawing.Drawing2D.GraphicsPath gp,LineFormat2 bg_pen,ShapeFill reader){
			bool has_line=bg_pen!=null&&bg_pen.HasLine();
			bool has_fill=reader!=null&&reader.FillType()!=Spire.Presentation.Converter.Entity.FillType.NoFill;
			if(!has_line&&!has_fill)return;

			string fill_id=null;
			WriteElementStart();
			GraphicsPath outline=null;
			// A non-solid line is not stroked: has_line is cleared, and a clone of the path is
			// widened by the pen so it can be filled with the pen's fill at the end. The pen is
			// disposed as soon as widening is done.
			if(has_line&&bg_pen.Style()!=LineFillKind.Solid){
				has_line=false;
				outline=(GraphicsPath)gp.Clone();
				Pen p=bg_pen.GetPen();
				outline.Widen(p);
				p.Dispose();
			}

			StringBuilder sb=new StringBuilder();
			StringBuilder sb_tail=new StringBuilder();
			float begin_len=0,end_len=0;
			// Arrowhead lengths from GetOrAddColorKey are scaled by pen width times unitScale, so
			// WritePathData can shorten the path. They stay 0 with no stroked line or no
			// arrowhead.
			if(has_line&&bg_pen.BeginType()!=ArrowheadKind.None){
				GetOrAddColorKey(bg_pen.BeginType(),bg_pen.BeginLength(),bg_pen.BeginWidth(),true,bg_pen.Color(),out begin_len);
				begin_len*=(float)(bg_pen.Width()*unitScale);
			}
			if(has_line&&bg_pen.EndType()!=ArrowheadKind.None){
				GetOrAddColorKey(bg_pen.EndType(),bg_pen.EndLength(),bg_pen.EndWidth(),false,bg_pen.Color(),out end_len);
				end_len*=(float)(bg_pen.Width()*unitScale);
			}

			// This is false when the only line was non-solid and there is no fill; then only the
			// widened outline is written.
			if(has_line||has_fill){
				// The width comes from bg_pen even when has_line was cleared for a non-solid line.
				float line_width=bg_pen!=null?(float)(bg_pen.Width()*unitScale):0f;
				GeometryWriter.WritePathData(gp,sb,sb_tail,begin_len,end_len,line_width);

				if(sb.Length>0){
					string id=sb.ToString();
					// These gradient kinds are written as separate triangle elements unless the
					// simplified flag is set. reader is then nulled so WriteShapeBody adds no
					// fill, and the element points at fill_id instead.
					if(reader!=null&&reader.FillType()==Spire.Presentation.Converter.Entity.FillType.Gradient&&!FeatureFlags.IsSimplified()){
						BrushKind kind=reader.GradientKind();
						if((kind==BrushKind.FromCenter&&reader.Path()==null)||kind==BrushKind.FromTopLeft||kind==BrushKind.FromTopRight||kind==BrushKind.FromBottomLeft||kind==BrushKind.FromBottomRight){
							WriteFillReference(reader,out fill_id);
							reader=null;
						}
					}
					writer.WriteStartElement(AnimationEffectCollection.b("",9));
					if(fill_id!=null)writer.WriteAttributeString(AnimationEffectCollection.b("",9),fill_id);
					WriteShapeBody(has_line?bg_pen:null,true,reader);
					writer.WriteAttributeString(AnimationEffectCollection.b("",9),id);
					writer.WriteEndElement();
				}

				// reader was nulled by the first branch, so this test only fires when the main
				// data was empty. Otherwise the tail reuses that fill_id. WriteShapeBody gets
				// false here for the tail.
				if(sb_tail.Length>0){
					string tail_id=sb_tail.ToString();
					if(reader!=null&&reader.FillType()==Spire.Presentation.Converter.Entity.FillType.Gradient&&!FeatureFlags.IsSimplified()){
						BrushKind kind=reader.GradientKind();
						if((kind==BrushKind.FromCenter&&reader.Path()==null)||kind==BrushKind.FromTopLeft||kind==BrushKind.FromTopRight||kind==BrushKind.FromBottomLeft||kind==BrushKind.FromBottomRight){
							WriteFillReference(reader,out fill_id);
							reader=null;
						}
					}
					writer.WriteStartElement(AnimationEffectCollection.b("",9));
					if(fill_id!=null)writer.WriteAttributeString(AnimationEffectCollection.b("",9),fill_id);
					WriteShapeBody(has_line?bg_pen:null,false,reader);
					writer.WriteAttributeString(AnimationEffectCollection.b("",9),tail_id);
					writer.WriteEndElement();
				}
			}

			// The pen is passed as null, so the outline is written as fill only; a null or NoFill
			// pen fill returns at once.
			if(outline!=null)WritePathFill(outline,null,bg_pen.Fill);
		}

		/// <summary>
		/// fill_id takes the post-incremented idCounter, so each call gets a new suffix.
		/// </summary>
		private void WriteFillReference(ShapeFill fill,out string fill_id){
			PointF[] points;
			PointF vertex;

			fill_id=AnimationEffectCollection.b("",9)+(idCounter++);

			RectangleF a=fill.Bounds();
			// In a corner case the vertex is that corner and the points run through the other
			// three corners, giving the two edges that face it. In the default case the vertex is
			// the centre and the edges are the closed rectangle or the fill path.
			switch(fill.GradientKind()){
				case BrushKind.FromTopLeft:
					points=new PointF[]{
								new PointF(a.Right,a.Top),
								new PointF(a.Right,a.Bottom),
								new PointF(a.Left,a.Bottom),
							};
					vertex=new PointF(a.Left,a.Top);
					break;

				case BrushKind.FromTopRight:
					points=new PointF[]{
								new PointF(a.Right,a.Bottom),
								new PointF(a.Left,a.Bottom),
								new PointF(a.Left,a.Top),
							};
					vertex=new PointF(a.Right,a.Top);
					break;

				case BrushKind.FromBottomLeft:
					points=new PointF[]{
								new PointF(a.Left,a.Top),
								new PointF(a.Right,a.Top),
								new PointF(a.Right,a.Bottom),
							};
					vertex=new PointF(a.Left,a.Bottom);
					break;

				case BrushKind.FromBottomRight:
					points=new PointF[]{
								new PointF(a.Left,a.Bottom),
								new PointF(a.Left,a.Top),
								new PointF(a.Right,a.Top),
							};
					vertex=new PointF(a.Right,a.Bottom);
					break;

				default:
					if(fill.Path()==null){
						points=new PointF[]{
									new PointF(a.Left,a.Top),
									new PointF(a.Right,a.Top),
									new PointF(a.Right,a.Bottom),
									new PointF(a.Left,a.Bottom),
									new PointF(a.Left,a.Top),
								};
					}else{
						points=fill.Path().PathPoints;
					}
					vertex=new PointF((a.Left+a.Right)/2,(a.Top+a.Bottom)/2);
					break;
			}

			SortedList stops=fill.BuildColorStops(true);
			string url=FormatUrl(AnimationEffectCollection.b("",9)+ResourceRegistry.FillIds.Add(fill_id));

			for(int i=1;i<points.Length;i++){
				// Edges shorter than 1 in Manhattan distance, and edges with an end within 1 of
				// the vertex, produce no triangle.
				if(Math.Abs(points[i].X-points[i-1].X)+Math.Abs(points[i].Y-points[i-1].Y)<1)continue;
				if(Math.Abs(points[i].X-vertex.X)+Math.Abs(points[i].Y-vertex.Y)<1)continue;
				if(Math.Abs(points[i-1].X-vertex.X)+Math.Abs(points[i-1].Y-vertex.Y)<1)continue;

				float dx=points[i].X-points[i-1].X;
				float dy=points[i].Y-points[i-1].Y;
				// (dis_gx, dis_gy) is the perpendicular from the vertex to the edge line. Example:
				// vertex (0,0) and edge (10,0)→(10,10) give dx=0, dy=10, factor=-1, vector (10,0)
				// and rotate 0°.
				float factor=(dy*(vertex.X-points[i-1].X)-dx*(vertex.Y-points[i-1].Y))/(dy*dy+dx*dx);

				float dis_gx=-dy*factor;
				float dis_gy=dx*factor;

				float rotate=(float)(Math.Atan2(dis_gy,dis_gx)*180/Math.PI);
				rotate=(int)Math.Round(rotate);

				float start=ProjectAlongAngle(vertex.X,vertex.Y,rotate);
				float end=ProjectAlongAngle(vertex.X+dis_gx,vertex.Y+dis_gy,rotate);
				float low=start,high=start;
				if(low>end)low=end;
				if(high<end)high=end;

				// dist is twice the projected spread, and step is low wrapped into [0, dist).
				// Example: low=-3, high=2 gives dist=10 and step 7.
				float dist=(high-low)*2;
				float step=low%dist;
				if(step<0)step+=dist;

				GradientKey key=new GradientKey((int)rotate,
								stops,
								(int)Math.Round(dist*4096f),
								(int)Math.Round(step/dist*256f)
						);
				string name=AnimationEffectCollection.b("",9)+FormatColorStops(stops)+
							'_'+XmlConvert.ToString(key.Angle)+
							'_'+key.Period.ToString(AnimationEffectCollection.b("",9))+
							'_'+key.Phase.ToString(AnimationEffectCollection.b("",9));

				// Only the first key stored under a name is kept, so equal gradients share one
				// entry.
				if(ResourceRegistry.GradientKeys[name]==null){
					ResourceRegistry.GradientKeys[name]=key;
				}

				// One element is written per remaining edge, holding the vertex and the edge's two
				// ends, two references to name, and the fill url.
				writer.WriteStartElement(AnimationEffectCollection.b("",9));
				writer.WriteAttributeString(AnimationEffectCollection.b("",9),AnimationEffectCollection.b("",9)+FormatRounded(vertex.X)+
											AnimationEffectCollection.b("",9)+FormatRounded(vertex.Y)+
											AnimationEffectCollection.b("",9)+FormatRounded(points[i-1].X)+
											AnimationEffectCollection.b("",9)+FormatRounded(points[i-1].Y)+
											AnimationEffectCollection.b("",9)+FormatRounded(points[i].X)+
											AnimationEffectCollection.b("",9)+FormatRounded(points[i].Y)+
											AnimationEffectCollection.b("",9)
					);
				writer.WriteAttributeString(AnimationEffectCollection.b("",9),FormatUrl(name));
				writer.WriteAttributeString(AnimationEffectCollection.b("",9),FormatUrl(name));
				writer.WriteAttributeString(AnimationEffectCollection.b("",9),AnimationEffectCollection.b("",9));
				writer.WriteAttributeString(AnimationEffectCollection.b("",9),url);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Stops are joined by '_'. Each stop is written as its colour, with alpha added only when
		/// it is not 255. Only the inner stops get a position from FormatBase36Fraction. No stops
		/// gives "", and one stop gives only its colour.
		/// </summary>
		private static string FormatColorStops(System.Collections.SortedList stops){
			int size=stops.Count;
			if(size<1)return "";

			StringBuilder sb=new StringBuilder(11*size-4);
			Color clr=(Color)stops.GetByIndex(0);
			if(clr.A!=255){
				sb.Append(clr.A.ToString(AnimationEffectCollection.b("",1)));
			}
			sb.AppendFormat(AnimationEffectCollection.b("",1),clr.R,clr.G,clr.B);

			for(int i=1;i<size-1;i++){
				sb.Append('_');
				clr=(Color)stops.GetByIndex(i);
				float position=(float)stops.GetKey(i);
				sb.Append(FormatBase36Fraction(position));
				if(clr.A!=255){
					sb.Append(clr.A.ToString(AnimationEffectCollection.b("",1)));
				}
				sb.AppendFormat(AnimationEffectCollection.b("",1),clr.R,clr.G,clr.B);
			}

			if(size>1){
				sb.Append('_');
				clr=(Color)stops.GetByIndex(size-1);
				if(clr.A!=255){
					sb.Append(clr.A.ToString(AnimationEffectCollection.b("",1)));
				}
				sb.AppendFormat(AnimationEffectCollection.b("",1),clr.R,clr.G,clr.B);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Maps a 0..1 fraction onto 36×36=1296 steps, clamped to 0..1295, and writes two base-36
		/// digits. Example: 0.5 gives 648, which is digits 18 and 0, so "I0"; 1.0 clamps to "ZZ".
		/// </summary>
		private static string FormatBase36Fraction(float value){
			int num=(int)(value*1296f);
			if(num<0)num=0;
			if(num>=1296)num=1295;

			char[] sb=new char[2];
			int digit=num/36;
			sb[0]=(char)(digit<10?'0'+digit:'A'+digit-10);
			digit=num%36;
			sb[1]=(char)(digit<10?'0'+digit:'A'+digit-10);
			return new string(sb);
		}

    }
