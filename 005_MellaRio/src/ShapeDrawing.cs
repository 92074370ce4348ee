/*
 * Builds and writes one shape's binary record for a ShapeObject from several parts: a ByteBuffer
 * made in the constructor, a property IndexBlock, an optional trailer IndexBlock, a CellState and
 * raw page arrays. Serialize turns the document's path header into two complex properties, 49477
 * for points and 49478 for segment words, then calls ApplyFill to pass the fill settings to the
 * document's FillFormat. DecodePoints reads those same two properties back into PathRecord lists.
 * WriteTo writes a container header holding the ComputeSize result, then the parts in order.
 * Index, Trailer and Chunks create their parts on first call, so a getter can change what
 * ComputeSize and WriteTo include.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// 自选图型 
/// </summary>
internal class ShapeDrawing
{
  private ShapeObject document;
  private Options options;
  private ByteBuffer buffer;
  /// <summary>
  /// Main property block. Serialize and ApplyFill write into it through Index(), and WriteTo emits
  /// it only once it has been created.
  /// </summary>
  private IndexBlock index;
  /// <summary>
  /// Created on first call to Chunks() or set through SetChunks. ComputeSize counts it unless the
  /// document omits chunks.
  /// </summary>
  private CellState chunks;
  /// <summary>
  /// Second property block. It is written and counted only when it holds at least one entry, and
  /// ClearTrailer drops it.
  /// </summary>
  private IndexBlock trailer;
  /// <summary>
  /// Raw byte arrays that WriteTo appends unchanged after the property blocks and that ComputeSize
  /// counts byte for byte.
  /// </summary>
  private ArrayList pages;
  /// <summary>
  /// 新建
  /// </summary>
  internal ShapeDrawing(ShapeObject shape, Options shapeOptions)
  {
    document = shape;
    options = shapeOptions;
    // Buffer() only returns this field and never creates one, so the buffer always comes from here
    // or from CopyFrom.
    buffer = new ByteBuffer(shape.GetOwner(), 1025, 2560);
  }
  internal ShapeObject Document()
  {
    return document;
  }

  internal ArrayList Pages()
  {
    // The list is created on first call, so ComputeSize and WriteTo walk it afterwards even while
    // it is empty.
    if (pages == null)
    {
      pages = new ArrayList();
    }
    return pages;
  }
  /// <summary>
  /// 复制
  /// </summary>
  internal void CopyFrom(ShapeDrawing source)
  {
    // Each part is copied only when the source has it. Parts the source lacks are left as they are
    // here, not cleared.
    if (source.index != null)
    {
      Index().CopyFrom(source.Index());
    }
    if (source.trailer != null)
    {
      Trailer().CopyFrom(source.trailer);
    }
    if (source.chunks != null)
    {
      Chunks().CopyFrom(source.Chunks());
    }
    if (source.buffer != null)
    {
      Buffer().CopyFrom(source.buffer);
    }
    // A source without pages keeps this object's page list. Otherwise the list is replaced by new
    // arrays, so later edits to either side's bytes do not reach the other.
    if (source.pages == null || source.pages.Count == 0)
      return;
    pages = new ArrayList();
    foreach (byte[] bytes in source.pages)
    {
      byte[] content = new byte[bytes.Length];
      Array.Copy(bytes, 0, content, 0, content.Length);
      pages.Add(content);
    }
  }
  internal IndexBlock Index()
  {
    if (index == null)
    {
      index = new IndexBlock(this);
    }
    return index;
  }
  internal IndexBlock PeekTrailer()
  {
    // Unlike Trailer(), this does not create the block, so callers can test for a trailer without
    // adding an empty one.
    return trailer;
  }
  internal void ClearTrailer()
  {
    trailer = null;
  }
  internal IndexBlock Trailer()
  {
    if (trailer == null)
    {
      trailer = new IndexBlock(this);
    }
    return trailer;
  }
  internal Options Options()
  {
    return options;
  }
  internal CellState Chunks()
  {
    if (chunks == null)
    {
      chunks = new CellState(this);
    }
    return chunks;
  }
  internal void SetChunks(CellState value)
  {
    chunks = value;
  }
  internal ByteBuffer Buffer()
  {
    return buffer;
  }
  /// <summary>
  /// 记录大小
  /// </summary>
  internal int ComputeSize()
  {
    // Each part adds its payload plus 8 for a record header. For example, a buffer of size 8 and
    // an index of size 30, on a non-group shape that omits chunks and has no formula value or
    // pages, gives 16 + 38 = 54.
    int result = 0;
    if (buffer != null)
      result += Buffer().Size() + 8;
    if (!document.OmitsChunks())
    {
      // Chunks() creates an empty CellState if none exists, so this branch can allocate one.
      result += Chunks().Size() + 8;
    }
    if (index != null)
      result += Index().Size() + 8;
    // An empty trailer adds nothing here, and WriteTo skips it under the same test.
    if (trailer != null && trailer.Count() > 0)
      result += trailer.Size() + 8;
    // 24 matches the group record WriteTo emits: an 8-byte header plus four 4-byte coordinates.
    if (document.IsGroupShape())
      result += 24;
    if (document.HasFormulaValue())
      result += 8;
    if (pages != null)
    {
      foreach (byte[] bytes in pages)
      {
        result += bytes.Length;
      }
    }
    return result;
  }
  /// <summary>
  /// 记录自选图形的坐标
  /// </summary>
  internal ArrayList DecodePoints()
  {
    // Both properties start with a 6-byte header whose first two bytes hold the element count.
    // Without the segment property there is nothing to decode, so the result is null.
    var savedVertices = Index().Find(49477);
    var savedPaths = Index().Find(49478);
    if (savedPaths == null)
    {
      return null;
    }
    ArrayList RetList = new ArrayList();//保存Path的数组
    ArrayList pointList = new ArrayList();//保存坐标数组

    if (savedVertices != null)
    {
      byte[] vertices = (byte[])savedVertices.Value();
      int vertexCount = BitConverter.ToUInt16(vertices, 0);
      // Bytes 4 and 5 equal to 240 and 255 mark the compact layout that Serialize writes when
      // IsCompact is set. Compact points are two Int16 values (4 bytes); otherwise they are two
      // Int32 values (8 bytes). For example, 3 compact points fill bytes 6 to 17.
      bool isShort = vertices[4] == 240 && vertices[5] == 255;
      int offset = 6;
      for (int j = 0; j < vertexCount; j++)
      {
        if (isShort)
        {
          pointList.Add(new Point(BitConverter.ToInt16(vertices, offset), BitConverter.ToInt16(vertices, offset + 2)));
          offset += 4;
        }
        else
        {
          pointList.Add(new Point(BitConverter.ToInt32(vertices, offset), BitConverter.ToInt32(vertices, offset + 4)));
          offset += 8;
        }
      }
    }

    var pathInFloat = (byte[])savedPaths.Value();
    int lengthE = BitConverter.ToUInt16(pathInFloat, 0);
    int index = 6;//前6个字节作为标识
    int pathIndex = 0;
    var pathList = new PathRecord();

    for (int i = 0; i < lengthE; i++)
    {
      // Each segment is a 2-byte word. The top 3 bits of the second byte give the kind code, and
      // the low 13 bits of the word give the repeat count. For example, bytes 0x02, 0x20 give kind
      // code 1 and count 2.
      var seg = BoolErrorFormatter.Convert((pathInFloat[index + 1] & 224) >> 5);
      if (seg != SegmentKind.ClientEscape)
      {
        int jumpNum = ((pathInFloat[index + 1] & 31) << 8) + pathInFloat[index];
        switch (seg)
        {
          case SegmentKind.LineTo:
            // Each LineTo takes the current point and the next one, leaving pathIndex on the end
            // point so the next segment starts there. If too few points remain, the paths gathered
            // so far are cleared and this segment's repeats stop.
            for (int k = 0; k < jumpNum; k++)
            {
              if (pathIndex + 1 > pointList.Count - 1)
              {
                RetList.Clear();
                break;
              }
              var lineto = new PathSegment(SegmentKind.LineTo);
              lineto.Points().Add(pointList[pathIndex++]);
              lineto.Points().Add(pointList[pathIndex]);
              pathList.AddSegment(lineto);
            }
            break;
          case SegmentKind.CurveTo:
            // A curve takes four points: the current point plus three more. pathIndex advances by
            // three, so the last point becomes the next segment's start.
            for (int k = 0; k < jumpNum; k++)
            {
              if (pathIndex + 3 > pointList.Count - 1)
              {
                RetList.Clear();
                break;
              }
              var curveto = new PathSegment(SegmentKind.CurveTo);
              curveto.Points().Add(pointList[pathIndex++]);
              curveto.Points().Add(pointList[pathIndex++]);
              curveto.Points().Add(pointList[pathIndex++]);
              curveto.Points().Add(pointList[pathIndex]);
              pathList.AddSegment(curveto);
            }
            break;
          case SegmentKind.MoveTo:
            // MoveTo records the current point without advancing, so a following LineTo or CurveTo
            // starts from that same point.
            var moveto = new PathSegment(SegmentKind.MoveTo);
            moveto.Points().Add(pointList[pathIndex]);
            pathList.AddSegment(moveto);
            break;
          case SegmentKind.Close:
            var close = new PathSegment(SegmentKind.Close);
            pathList.AddSegment(close);
            break;
          case SegmentKind.End:
            // End finishes the current PathRecord, adds it to the result and starts a new one.
            // pathIndex steps past the last point, so the next path's MoveTo reads a new point.
            var ClosePath = new PathSegment(SegmentKind.End);
            pathList.AddSegment(ClosePath);
            pathIndex++;
            RetList.Add(pathList);
            pathList = new PathRecord();
            break;
          case SegmentKind.Escape:
            // For escapes the low 5 bits of the second byte choose the option: 10 turns the fill
            // off and 11 turns the stroke off. These are the bytes 170 and 171 that Serialize
            // writes after a MoveTo.
            int escape = pathInFloat[index + 1] & 31;
            if (escape == 10)
            {
              pathList.FillMode = PathFillMode.None;
              pathList.HasDefaults = false;
            }
            else if (escape == 11)
            {
              pathList.Stroked = false;
              pathList.HasDefaults = false;
            }
            break;
        }
      }

      // Every word, including client escapes and words with repeat counts, takes exactly 2 bytes.
      index += 2;
    }

    return RetList;
  }
  /// <summary>
  /// 生成自选图形的坐标
  /// </summary>
  internal void Serialize()
  {
    // Only shapes with the General format id get path properties. Every shape then goes on to
    // ApplyFill.
    if (document.GetFormatId() == BuiltInFormatId.General)
    {
      ImageHeader MinBounds = document.GetPathHeader();
      ArrayList PointList = MinBounds.Paths();
      if (PointList != null && PointList.Count > 0)
      {
        // Properties 320 to 324 are given a zero origin, the header's Width and Height truncated
        // to int, and the value 4.
        MinBounds.Normalize();
        Index().SetProperty(320, ShapeKind.Simple, 0);
        Index().SetProperty(321, ShapeKind.Simple, 0);
        Index().SetProperty(322, ShapeKind.Simple, (int)MinBounds.Width);
        Index().SetProperty(323, ShapeKind.Simple, (int)MinBounds.Height);
        Index().SetProperty(324, ShapeKind.Simple, 4);
        // Points are gathered in the order DecodePoints reads them: the MoveTo point of a path's
        // first segment, the end point of each LineTo and the last three points of each CurveTo.
        // Start points are left out because DecodePoints rebuilds each one from the previous end.
        ArrayList pointlist = new ArrayList();
        for (int plistIndex = 0; plistIndex < PointList.Count; plistIndex++)
        {
          PathRecord item = (PathRecord)PointList[plistIndex];
          PathSegment t;
          for (int i = 0; i < item.Segments().Count; i++)
          {
            t = (PathSegment)item.Segments()[i];
            var type = t.Kind();
            switch (type)
            {
              case SegmentKind.LineTo:
                pointlist.Add(((Point)t.Points()[1]));
                break;
              case SegmentKind.CurveTo:
                pointlist.Add(((Point)t.Points()[1]));
                pointlist.Add(((Point)t.Points()[2]));
                pointlist.Add(((Point)t.Points()[3]));
                break;
              case SegmentKind.MoveTo:
                if (i == 0)
                  pointlist.Add(((Point)t.Points()[0]));
                break;
            }
          }
        }

        byte[] MoveToEndPointArray;
        int index2;
        // With no points, property 49477 is not written at all.
        if (pointlist.Count > 0)
        {
          // The size is 6 header bytes plus 4 per point in compact form or 8 otherwise. For
          // example, 5 points give 26 or 46 bytes.
          if (MinBounds.IsCompact)
            MoveToEndPointArray = new byte[4 * pointlist.Count + 6];
          else
            MoveToEndPointArray = new byte[8 * pointlist.Count + 6];
          // The count goes in twice, in bytes 0–1 and 2–3, keeping only the first two bytes of the
          // Int32.
          Array.Copy(BitConverter.GetBytes(pointlist.Count), 0, MoveToEndPointArray, 0, 2);
          Array.Copy(BitConverter.GetBytes(pointlist.Count), 0, MoveToEndPointArray, 2, 2);
          // DecodePoints checks for this 240, 255 marker. Without it, bytes 4–5 hold the element
          // size 8.
          if (MinBounds.IsCompact)
          {
            MoveToEndPointArray[4] = 240;
            MoveToEndPointArray[5] = 255;
          }
          else
          {
            Array.Copy(BitConverter.GetBytes(8), 0, MoveToEndPointArray, 4, 2);
          }
          index2 = 6;
          for (int plistIndex = 0; plistIndex < pointlist.Count; plistIndex++)
          {
            Point p = (Point)pointlist[plistIndex];
            if (MinBounds.IsCompact)
            {
              // Compact writes keep only the first two bytes of each coordinate.
              Array.Copy(BitConverter.GetBytes(p.X), 0, MoveToEndPointArray, index2, 2);
              Array.Copy(BitConverter.GetBytes(p.Y), 0, MoveToEndPointArray, index2 + 2, 2);
              index2 += 4;
            }
            else
            {
              Array.Copy(BitConverter.GetBytes(p.X), 0, MoveToEndPointArray, index2, 4);
              Array.Copy(BitConverter.GetBytes(p.Y), 0, MoveToEndPointArray, index2 + 4, 4);
              index2 += 8;
            }
          }
          Index().SetProperty(49477, ShapeKind.Complex, MoveToEndPointArray);
        }

        // SegmentDataSize is taken as a byte count with 2 bytes per word. The array is that size
        // plus the 6-byte header, and the element size 2 goes in bytes 4–5.
        int segmentCount = MinBounds.SegmentDataSize() / 2;
        MoveToEndPointArray = new byte[MinBounds.SegmentDataSize() + 6];
        Array.Copy(BitConverter.GetBytes(segmentCount), 0, MoveToEndPointArray, 0, 2);
        Array.Copy(BitConverter.GetBytes(segmentCount), 0, MoveToEndPointArray, 2, 2);
        Array.Copy(BitConverter.GetBytes(2), 0, MoveToEndPointArray, 4, 2);
        index2 = 6;
        for (int plistIndex = 0; plistIndex < PointList.Count; plistIndex++)
        {
          PathRecord item = (PathRecord)PointList[plistIndex];
          PathSegment t;
          int len = 0;
          int pathType;
          SegmentKind shortPathType;
          for (int i = 0; i < item.Segments().Count; i++)
          {
            t = (PathSegment)item.Segments()[i];
            len = 0;
            // Each word holds the converted kind code shifted left by 13 plus a count. LineTo,
            // CurveTo and Close get count 1, all others 0. For example, kind code 1 with count 1
            // gives 0x2001, written as bytes 0x01, 0x20.
            pathType = BoolErrorFormatter.Convert(t.Kind());
            shortPathType = t.Kind();
            switch (shortPathType)
            {
              case SegmentKind.LineTo:
                len = 1;
                break;
              case SegmentKind.CurveTo:
                len = 1;
                break;
              case SegmentKind.Close:
                len = 1;
                break;
            }
            Array.Copy(BitConverter.GetBytes((pathType << 13) + len), 0, MoveToEndPointArray, index2, 2);
            index2 += 2;
            // After a MoveTo come the escape words that DecodePoints turns back into FillMode None
            // and Stroked false.
            if (t.Kind() == SegmentKind.MoveTo)
            {
              if (item.FillMode == PathFillMode.None)
              {
                MoveToEndPointArray[index2++] = 0;
                MoveToEndPointArray[index2++] = 170;
              }
              if (!item.Stroked)
              {
                MoveToEndPointArray[index2++] = 0;
                MoveToEndPointArray[index2++] = 171;
              }
            }
          }
        }
        Index().SetProperty(49478, ShapeKind.Complex, MoveToEndPointArray);
      }
    }
    // This runs for every shape, whether or not path properties were written.
    ApplyFill();
  }
  private void InitIndexProperties()
  {
    // ApplyFill calls this only when a fill exists, before any fill-specific values are written.
    Index().SetProperty(384, 447);
    Index().SetProperty(385, ShapeKind.Simple, 134217793);
  }

  private void ApplyFill()
  {
    var fill = document.GetFill();
    if (fill == null)
      return;
    InitIndexProperties();
    var story = document.GetFillFormat();
    // Every fill kind except Gradient writes its values and returns. Gradient breaks out of the
    // switch to the code below.
    switch (fill.Kind())
    {
      case CellDataType2.Automatic:
        // The color comes from the format's foreground color, resolved through the workbook
        // palette. If the format or its fill is missing, only properties 384 and 385 have been
        // set.
        if (document.GetFormat() == null || document.GetFormat().Fill == null)
          return;
        story.Set(FillType.Solid);
        story.Apply(document.GetFormat().Fill.ForeColor.ToColor(document.GetWorkbook().GetPalette()));
        return;
      case CellDataType2.None:
        Index().SetProperty(447, ShapeKind.Simple, 1048576);
        return;
      case CellDataType2.Solid:
        var solid = fill.Solid();
        story.Set(FillType.Solid);
        story.Apply(solid.Color());
        story.Apply(solid.Transparency());
        return;
      case CellDataType2.Picture:
        var picture = fill.Picture();
        byte[] imageData = FillFormat.GetImageData(picture.Image());
        // When the picture yields no image bytes, nothing beyond properties 384 and 385 is
        // written.
        if (imageData == null)
          return;
        story.Set(FillType.Picture);
        story.SetBlipData(imageData);
        story.Apply(picture.Left());
        story.Apply(picture.Top());
        story.Set(picture.Right());
        // Bottom is stored as its complement. For example, 0.25 becomes 0.75.
        story.Store(1d - picture.Bottom());
        return;
      case CellDataType2.Texture:
        var texture = fill.Texture();
        // Fills with the Texture format id become textures, and all other format ids become
        // patterns.
        if (texture.FormatId() == BuiltInFormatId.Texture)
          story.Set(FillType.Texture);
        else
          story.Set(FillType.Pattern);
        if (texture.Image() != null)
          story.SetBlipData(texture.Image().Data());
        story.Apply(texture.Color());
        return;
      case CellDataType2.Gradient:
        break;
      default:
        return;
    }

    var gradient = fill.Gradient();
    byte[] PointsByteArray = null;
    // Preset gradients other than Custom take a built-in stop table. Custom builds one: 6 header
    // bytes (the count twice and element size 8), then 8 bytes per stop.
    if (gradient.Variant() == GradientVariant.Preset)
    {
      if (gradient.Preset() != PaletteColor.Custom)
      {
        PointsByteArray = FillFormat.GetPresetColors(gradient.Preset());
      }
      else
      {
        var info = gradient.Stops();
        PointsByteArray = new byte[8 * info.Count + 6];
        Array.Copy(BitConverter.GetBytes((ushort)info.Count), 0, PointsByteArray, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)info.Count), 0, PointsByteArray, 2, 2);
        PointsByteArray[4] = 8;
        var index = 6;
        for (int i = 0; i < info.Count; i++)
        {
          var pointF = info.GetStop(i);
          var color1 = pointF.Color.ToColor(document.GetWorkbook().GetPalette());
          PointsByteArray[index] = color1.R;
          PointsByteArray[index + 1] = color1.G;
          PointsByteArray[index + 2] = color1.B;
          // Position is divided by 100 and stored as 16.16 fixed point, with the fraction in entry
          // bytes 4–5 and the integer part in bytes 6–7. For example, Position 50 gives 0.5, so
          // the fraction is 0x8000 and the integer is 0.
          var integerNumVal = (int)(pointF.Position() / 100d);
          Array.Copy(BitConverter.GetBytes((ushort)(((pointF.Position() / 100d) - integerNumVal) * 0x10000)), 0, PointsByteArray, 4 + index, 2);
          Array.Copy(BitConverter.GetBytes((ushort)integerNumVal), 0, PointsByteArray, 6 + index, 2);
          index += 8;
        }
      }
    }
    if (PointsByteArray != null)
    {
      story.Store(PointsByteArray);
    }

    var style = gradient.Style();
    switch (style)
    {
      case EffectKind.FromCenter:
        story.Set(FillType.ShadeShape);
        break;
      case EffectKind.FromCorner:
        story.Set(FillType.ShadeCenter);
        break;
      default:
        story.Set(FillType.Shade);
        break;
    }

    // Only the one- and two-color variants set a fore color here.
    switch (gradient.Variant())
    {
      case GradientVariant.OneColor:
      case GradientVariant.TwoColor:
        story.Apply(gradient.ForeColor());
        break;
    }

    switch (gradient.Variant())
    {
      case GradientVariant.OneColor:
        var start = EncodeFraction(gradient.Degree());
        // The two EncodeFraction bytes are packed under 0x10000000 with 240 in the low byte. For
        // example, Degree 0.25 gives bytes 1 and 128, so the result is 0x10000000 + 0x800000 +
        // 0x100 + 0xF0 = 0x108001F0.
        var endColor = 0x10000000 + (start[1] << 16) + (start[0] << 8) + 240;
        story.SetBackColor(endColor);
        break;
      case GradientVariant.TwoColor:
        story.Set(gradient.BackColor());
        break;
    }

    switch (style)
    {
      case EffectKind.DiagonalUp:
        story.Apply(-45f);
        break;
      case EffectKind.DiagonalDown:
        story.Apply(-135f);
        break;
      case EffectKind.Vertical:
        story.Apply(90f);
        break;
    }

    // StyleVariant selects one of three float settings. Horizontal preset gradients pair variants
    // 3 and 4 with these values the other way round from other styles. DiagonalUp uses variants 2,
    // 3 and 4, and FromCorner always sets 1.
    int styleVariant = gradient.StyleVariant();
    switch (style)
    {
      case EffectKind.DiagonalUp:
        switch (styleVariant)
        {
          case 2:
            story.Set(1f);
            break;
          case 3:
            story.Set(4.294967e+07f);
            break;
          case 4:
            story.Set(0.5f);
            break;
        }
        break;
      case EffectKind.FromCorner:
        story.Set(1f);
        break;
      case EffectKind.Horizontal:
        if (gradient.Variant() == GradientVariant.Preset)
        {
          switch (styleVariant)
          {
            case 1:
              story.Set(1f);
              break;
            case 3:
              story.Set(0.5f);
              break;
            case 4:
              story.Set(4.294967e+07f);
              break;
          }
        }
        else
        {
          switch (styleVariant)
          {
            case 1:
              story.Set(1f);
              break;
            case 3:
              story.Set(4.294967e+07f);
              break;
            case 4:
              story.Set(0.5f);
              break;
          }
        }
        break;
      default:
        switch (styleVariant)
        {
          case 1:
            story.Set(1f);
            break;
          case 3:
            story.Set(4.294967e+07f);
            break;
          case 4:
            story.Set(0.5f);
            break;
        }
        break;
    }

    // FromCenter sets the stored value and all four fill-to edges to 32768. FromCorner sets the
    // stored value and the right edge to 65536 for variants 2 and 4, and the top and bottom edges
    // for variants 3 and 4.
    if (style == EffectKind.FromCenter)
      story.Store(32768);
    else if (style == EffectKind.FromCorner && (styleVariant == 2 || styleVariant == 4))
      story.Store(65536);
    if (style == EffectKind.FromCenter)
      story.SetFillToTop(32768);
    else if (style == EffectKind.FromCorner && (styleVariant == 3 || styleVariant == 4))
      story.SetFillToTop(65536);
    if (style == EffectKind.FromCenter)
      story.SetFillToRight(32768);
    else if (style == EffectKind.FromCorner && (styleVariant == 2 || styleVariant == 4))
      story.SetFillToRight(65536);
    if (style == EffectKind.FromCenter)
      story.SetFillToBottom(32768);
    else if (style == EffectKind.FromCorner && (styleVariant == 3 || styleVariant == 4))
      story.SetFillToBottom(65536);

    // The final setting depends on the variant, with the numbers used as they stand.
    switch (gradient.Variant())
    {
      case GradientVariant.OneColor:
        story.Set(1073741835);
        break;
      case GradientVariant.Preset:
        story.Set(0);
        break;
      case GradientVariant.TwoColor:
        story.Set(1073741827);
        break;
    }
  }
  /// <summary>
  /// Turns a value into a mode byte and a magnitude byte. Below 0.5 this gives mode 1 and
  /// value×512, above 0.5 mode 2 and (1−value)×512, and exactly 0.5 gives mode 1 and 255. For
  /// example, 0.25 gives 1,128 and 0.75 gives 2,128.
  /// </summary>
  private byte[] EncodeFraction(double value)
  {
    byte[] setting = new byte[2];
    if (value < 0.5)
    {
      setting[0] = 1;
      setting[1] = (byte)(value * 512);
    }
    else if (value != 0.5)
    {
      setting[0] = 2;
      setting[1] = (byte)((1 - value) * 512);
    }
    else
    {
      setting[0] = 1;
      setting[1] = 0xff;
    }
    return setting;
  }
  /// <summary>
  /// 生成,返回最新的位置
  /// </summary>
  /// <param name="data">数组</param>
  /// <param name="offset">起始位置</param>
  /// <param name="bounds">范围</param>
  /// <returns>返回新位置</returns>
  internal int WriteTo(byte[] data, int offset, ShapeBounds bounds)
  {
    // Only bytes 0, 2 and 3 of each header are set here, so bytes such as offset+1 keep whatever
    // data already holds. Bytes 4–7 get the ComputeSize result.
    data[offset] = 0xF;
    data[offset + 2] = 4;
    data[offset + 3] = 0xF0;
    Array.Copy(BitConverter.GetBytes(ComputeSize()), 0, data, offset + 4, 4);
    offset += 8;
    ushort recordDescription = 0x00;
    // The group record is an 8-byte header followed by left, top, right (Left+Width) and bottom
    // (Top+Height) as Int32 values. For example, Left 10 with Width 100 gives right 110.
    if (document.IsGroupShape())
    {
      data[offset] = 0x1;
      data[offset + 2] = 9;
      data[offset + 3] = 0xF0;
      data[offset + 4] = 16;
      offset += 8;
      Array.Copy(BitConverter.GetBytes(bounds.Left), 0, data, offset, 4);
      Array.Copy(BitConverter.GetBytes(bounds.Top), 0, data, offset + 4, 4);
      Array.Copy(BitConverter.GetBytes(bounds.Width + bounds.Left), 0, data, offset + 8, 4);
      Array.Copy(BitConverter.GetBytes(bounds.Height + bounds.Top), 0, data, offset + 12, 4);
      offset += 16;
    }
    if (buffer != null)
    {
      // The first two header bytes combine 2 in the low bits with ShapeType shifted left by 4, so
      // ShapeType 1 gives 0x12. The payload is the shape id and then the flags, 4 bytes each.
      recordDescription = 0x2;
      recordDescription |= ((ushort)(Buffer().ShapeType() << 4));

      Array.Copy(BitConverter.GetBytes(recordDescription), 0, data, offset, 2);
      data[offset + 2] = 0x0A;
      data[offset + 3] = 0xF0;
      data[offset + 4] = 0x08;
      offset += 8;
      Array.Copy(BitConverter.GetBytes(Buffer().ShapeId()), 0, data, offset, 4);
      Array.Copy(BitConverter.GetBytes(Buffer().Flags()), 0, data, offset + 4, 4);
      offset += 8;
    }
    if (index != null)
    {
      // Each block writes its own header and returns the number of bytes used. The last argument
      // is false for the index and true for the trailer.
      offset += Index().Write(document, data, offset, false);
    }
    if (trailer != null && trailer.Count() > 0)
    {
      offset += trailer.Write(document, data, offset, true);
    }
    if (pages != null)
    {
      foreach (byte[] tempary in pages)
      {
        Array.Copy(tempary, 0, data, offset, tempary.Length);
        offset += tempary.Length;
      }
    }
    // The returned offset points just past the last byte written, so the caller can continue from
    // there.
    return offset;
  }
}
