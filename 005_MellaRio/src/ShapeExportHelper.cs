/// <summary>
/// Turns a spreadsheet shape into a populated ShapeOptions and draws it to a stream, a file or an
/// in-memory bitmap, or reports its bounds or drawn size. Each entry method sends kind 5 shapes
/// straight to their WorkbookContext2. The other entry methods that draw first replace the shape
/// with its linked shape when eic is set. They then build options from ToShapeKind, fill them
/// through PopulateShapeProperties, and hand them to a ShapeContext made by CreateContext.
/// PopulateShapeProperties sets area, position, size and text, adds kind-specific details, recurses
/// into group members ordered by eir(), and ends with fill, outline and flip. The options are read
/// (aotg, aotc, aotd, aosc) only after population, and the Map overloads translate enum values
/// between the source and drawing models.
/// </summary>
class ShapeExportHelper
{
    /// <summary>
    /// 获取图形或图形集合的最佳区域
    /// </summary>
    /// <param name="shape">图形实体</param>
    /// <returns>区域</returns>
    internal static System.Drawing.RectangleF GetBounds(Shape shape)
    {
        // Kind 5 shapes skip ShapeOptions entirely: their rectangle is built from the four ptb()
        // values of the WorkbookContext2, each cast to float.
        if (shape.eky() == (PacketKind)5)
        {
            WorkbookContext2 context = ((RecordInfo)shape).ajwc();
            return new System.Drawing.RectangleF((float)context.ptb().emd(), (float)context.ptb().emi(), (float)context.ptb().elr(), (float)context.ptb().elx());
        }

        // For every other kind the options must be populated first and aotf() run before aotd() is
        // read, so the returned rectangle reflects the populated position and size.
        ShapeOptions options = new ShapeOptions(ShapeExportHelper.ToShapeKind(shape.eky()));
        ShapeExportHelper.PopulateShapeProperties(shape, options);
        options.aotf();
        return options.aotd();
    }

    /// <summary>
    /// Returns the drawn size as (aosc, aosd) after drawing to the stream. A kind 5 shape writes
    /// through its context and returns (0,0). PointF.Empty is returned when nothing is drawn, and
    /// it also equals (0,0), so a zero result does not tell the caller which case happened.
    /// </summary>
    internal static System.Drawing.PointF ExportShapeSize(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Shape shape)
    {
        if (shape.eky() == (PacketKind)5)
        {
            WorkbookContext2 context = ((RecordInfo)shape).ajwc();
            context.psz(stream, setting);
            return new System.Drawing.PointF(0, 0);
        }
        // A non-empty eic makes spr1631.avuq supply a replacement shape. A null result keeps the
        // original, so drawing still proceeds with the shape that was passed in.
        if (shape.eic != null && shape.eic != "")
        {
            Shape linked = spr1631.avuq(shape);
            if (linked != null)
                shape = linked;
        }
        ShapeOptions options = new ShapeOptions(ShapeExportHelper.ToShapeKind(shape.eky()));
        ShapeExportHelper.PopulateShapeProperties(shape, options);
        // This method has no aora check, so the position set by PopulateShapeProperties stays in
        // the options here, unlike the write methods that reset it to 0. Drawing happens only when
        // aotg() reports something to draw.
        if (options.aotg())
        {
            System.Drawing.Imaging.ImageFormat format = setting.ImageFormat;
            ShapeContext drawing = ShapeExportHelper.CreateContext(shape, options, stream, format, setting);
            if (drawing != null)
            {
                // The size is read from the options only after the context has drawn, and only
                // when CreateContext returned a context.
                drawing.__nf5ca38f748a1d6eaf726b8a4();
                return new System.Drawing.PointF(options.aosc(), options.aosd());
            }
        }
        return System.Drawing.PointF.Empty;
    }

    /// <summary>
    /// Writes the shape in the given image format. A ConverterSetting is created on the spot with
    /// only ImageFormat set, so every other setting keeps its default value.
    /// </summary>
    internal static void WriteShapeToStream(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format, Shape shape)
    {
        if (shape.eky() == (PacketKind)5)
        {
            WorkbookContext2 context = ((RecordInfo)shape).ajwc();
            context.psz(stream, format);
            return;
        }
        if (shape.eic != null && shape.eic != "")
        {
            Shape linked = spr1631.avuq(shape);
            if (linked != null)
                shape = linked;
        }
        ShapeOptions options = new ShapeOptions(ShapeExportHelper.ToShapeKind(shape.eky()));
        ShapeExportHelper.PopulateShapeProperties(shape, options);
        // Group children get aora = true in PopulateShapeProperties. Options whose aora is still
        // false have their position zeroed, so the drawing starts at the image's own origin rather
        // than at the shape's place on the sheet.
        if (!options.aora)
        {
            options.aors(0);
            options.aorv(0);
        }
        if (options.aotg())
        {
            MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
            setting.ImageFormat = format;
            ShapeContext drawing = ShapeExportHelper.CreateContext(shape, options, stream, format, setting);
            if (drawing != null)
                drawing.__nf5ca38f748a1d6eaf726b8a4();
        }
    }

    /// <summary>
    /// Saves to a file whose image format comes from its extension. Kind 5 shapes hand the file
    /// name to their context instead. No file is created when aotg() is false.
    /// </summary>
    internal static void SaveShapeToFile(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Shape shape)
    {
        if (shape.eky() == (PacketKind)5)
        {
            WorkbookContext2 context = ((RecordInfo)shape).ajwc();
            context.psz(fileName, setting);
            return;
        }
        if (shape.eic != null && shape.eic != "")
        {
            Shape linked = spr1631.avuq(shape);
            if (linked != null)
                shape = linked;
        }
        ShapeOptions options = new ShapeOptions(ShapeExportHelper.ToShapeKind(shape.eky()));
        ShapeExportHelper.PopulateShapeProperties(shape, options);
        if (!options.aora)
        {
            options.aors(0);
            options.aorv(0);
        }
        if (options.aotg())
        {
            // Bmp is the starting format. It is passed with the extension (including its dot, as
            // Path.GetExtension returns it) to spr2225.pzv, whose result is the format used.
            System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Bmp;
            format = spr2225.pzv(System.IO.Path.GetExtension(fileName), format);
            // FileMode.Create makes a new file or truncates an existing one. The using block
            // closes the file once drawing ends, including when drawing throws.
            using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                ShapeContext drawing = ShapeExportHelper.CreateContext(shape, options, file, format, setting);
                if (drawing != null)
                    drawing.__nf5ca38f748a1d6eaf726b8a4();
            }
        }
    }

    /// <summary>
    /// Same flow as WriteShapeToStream, but it uses the caller's setting and takes the image format
    /// from setting.ImageFormat instead of building a new setting.
    /// </summary>
    internal static void WriteShapeWithSettings(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Shape shape)
    {
        if (shape.eky() == (PacketKind)5)
        {
            WorkbookContext2 context = ((RecordInfo)shape).ajwc();
            context.psz(stream, setting);
            return;
        }
        if (shape.eic != null && shape.eic != "")
        {
            Shape linked = spr1631.avuq(shape);
            if (linked != null)
                shape = linked;
        }
        ShapeOptions options = new ShapeOptions(ShapeExportHelper.ToShapeKind(shape.eky()));
        ShapeExportHelper.PopulateShapeProperties(shape, options);
        if (!options.aora) // 如果不是模拟画，则偏移图像，置为0点
        {
            options.aors(0);
            options.aorv(0);
        }
        if (options.aotg()) // 如果有图形，才转换
        {
            System.Drawing.Imaging.ImageFormat format = setting.ImageFormat;
            ShapeContext drawing = ShapeExportHelper.CreateContext(shape, options, stream, format, setting);
            if (drawing != null)
                drawing.__nf5ca38f748a1d6eaf726b8a4();
        }
    }

    /// <summary>
    /// Computes the width and height of the box that bounds a width x height rectangle turned by
    /// angle degrees. The angle is made positive and reduced modulo 90, and the results are
    /// truncated to int.
    /// </summary>
    internal static void RotatePoint(int angle, int width, int height, out int rotatedWidth, out int rotatedHeight)
    {
        // For example, angle -30 gives Abs 30, so 30 % 90 = 30 and radians is about 0.5236. Angles
        // 0, 90, 180 and 270 all reduce to 0 radians and take the exact branch below.
        double radians = System.Math.Abs(angle) % 90 * System.Math.PI / 180;
        if (radians == 0)
        {
            // At a multiple of 90 the rectangle is either upright or on its side. For example, 180
            // and 360 keep width and height, while 90, 270 and -90 (since -90 % 180 is -90) swap
            // them.
            if (angle % 180 == 0)
            {
                rotatedWidth = width;
                rotatedHeight = height;
            }
            else
            {
                rotatedWidth = height;
                rotatedHeight = width;
            }
        }
        else
        {
            // Example with angle 30, width 100 and height 50: sin 0.5 and cos about 0.866 give
            // rotatedWidth = 25 + 86.6 = 111.6, which truncates to 111, and rotatedHeight = 43.3 +
            // 50 = 93.3, which truncates to 93.
            rotatedWidth = (int)(System.Math.Sin(radians) * height + System.Math.Cos(radians) * width);
            rotatedHeight = (int)(System.Math.Cos(radians) * height + System.Math.Sin(radians) * width);
        }
    }

    /// <summary>
    /// Returns the rendered shape as a Bitmap, or null when there is nothing to draw or no context
    /// could be created. Kind 5 shapes return whatever their context's psz(setting) produces.
    /// </summary>
    internal static System.Drawing.Bitmap RenderShapeToBitmap(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Shape shape)
    {
        if (shape.eky() == (PacketKind)5)
        {
            WorkbookContext2 context = ((RecordInfo)shape).ajwc();
            return context.psz(setting);
        }
        if (shape.eic != null && shape.eic != "")
        {
            Shape linked = spr1631.avuq(shape);
            if (linked != null)
                shape = linked;
        }
        ShapeOptions options = new ShapeOptions(ShapeExportHelper.ToShapeKind(shape.eky()));
        ShapeExportHelper.PopulateShapeProperties(shape, options);
        if (!options.aora) // 如果不是模拟画，则偏移图像，置为0点
        {
            options.aors(0);
            options.aorv(0);
        }
        if (options.aotg()) // 如果有图形，才转换
        {
            System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Bmp;
            // No stream is passed, and Bmp is only the format handed to the context. The bitmap is
            // then taken from the context by __n6f4b6612125fb3a0daecd279 instead of being written
            // out.
            ShapeContext drawing = ShapeExportHelper.CreateContext(shape, options, (System.IO.Stream)null, format, setting);
            if (drawing != null)
            {
                System.Drawing.Bitmap bitmap = drawing.__n6f4b6612125fb3a0daecd279();
                return bitmap;
            }
        }
        return null;
    }

    /// <summary>
    /// 旋转图像
    /// </summary>
    /// <param name="source">图像</param>
    /// <param name="angle">角度</param>
    /// <returns>图像</returns>
    private static System.Drawing.Bitmap RotateBitmap(System.Drawing.Bitmap source, float angle)
    {
        // The output canvas keeps the source's width and height, so rotated content that falls
        // outside those bounds is not drawn on the result.
        System.Drawing.Bitmap result = new System.Drawing.Bitmap(source.Width, source.Height);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(result);
        //设置旋转中心为图片中心  
        System.Drawing.PointF center = new System.Drawing.PointF(source.Width / 2, source.Height / 2);
        // Moving the origin to the center, rotating, and moving back makes RotateTransform turn
        // the image about its center. The center uses integer division, so a width of 101 gives
        // 50, not 50.5.
        graphics.TranslateTransform(center.X, center.Y);
        graphics.RotateTransform(angle);
        graphics.TranslateTransform(-center.X, -center.Y);
        System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, result.Width, result.Height);
        // The source is stretched into the full canvas under the rotation transform. The transform
        // is then reset, but the Graphics object is not disposed here.
        graphics.DrawImage(source, bounds);
        graphics.ResetTransform();
        return result;
    }

    /// <summary>
    /// The context size is the options' aotc() width and height rounded up, so 100.2 x 40.0 becomes
    /// 101 x 40. This keeps a fractional edge from being cut off. The mode comes from spr7134.aofq.
    /// </summary>
    private static ShapeContext CreateContext(Shape shape, ShapeOptions options, System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        int mode = spr7134.aofq;
        ShapeContext context = spr7134.aofs(mode, (int)System.Math.Ceiling(options.aotc().Width),
            (int)System.Math.Ceiling(options.aotc().Height), format, setting, stream, options);
        return context;
    }

    /// <summary>
    /// Walks up the parent chain while ekn() holds, adding each level's offset. At each step the
    /// parent's elr()/elx() is scaled by the child's ehp()/ehn() over 4000. Example: parent width
    /// 800 and child ehp 1000 add 800 * 1000 / 4000 = 200 to X. A shape that does not pass ekn()
    /// gets [0, 0]. The result is [x, y].
    /// </summary>
    internal static float[] GetAccumulatedOffset(Shape shape)
    {
        float offsetX = 0f, offsetY = 0f;
        while (shape.ekn())
        {
            Shape parent;
            parent = (Shape)shape.eka();
            offsetX += parent.elr() * (shape.ekh().aubk().ehp()) / 4000F;
            offsetY += parent.elx() * (shape.ekh().aubk().ehn()) / 4000F;
            shape = parent;
        }
        return new float[] { offsetX, offsetY };
    }

    /// <summary>
    /// Fills options from the shape in a fixed order: area, then early exits, then position, size
    /// and common properties, then a per-kind step, then fill, outline and flip. The early exits
    /// leave only the area set.
    /// </summary>
    internal static void PopulateShapeProperties(Shape shape, ShapeOptions options)
    {
        bool hasLink = false;
        spr6517 frame = shape.ejl();
        spr2423 area = new spr2423();
        // Each frame value is scaled by a workbook value over 72: the first by rid(), the other
        // three by rgd(). For example, with rgd() at 144 the factor is 2, so a frame value of 10
        // becomes 20.
        area.absf(frame.auac() * (shape.ekf().rid() / 72));
        area.abse(frame.auab() * (shape.ekf().rgd() / 72));
        area.absh(frame.auae() * (shape.ekf().rgd() / 72));
        area.absg(frame.auag() * (shape.ekf().rgd() / 72));
        options.aorp(area);
        // Stops here with only the area set when the options' kind reads as -1, or when ejq()
        // holds.
        if (options.aorw() == (spr10790)(-1))
            return;
        if (shape.ejq())
            return;
        // The extent is computed before the size check, but only its indexes 2 and 3 are used, and
        // only for shapes that are not nested and not command 20 or 32.
        int[] extent = shape.eiq((double)shape.ejt());
        // Shapes failing HasDrawableSize (see its rules) keep only the area, so later aotg()
        // checks in the entry methods decide whether anything is drawn.
        if (!ShapeExportHelper.HasDrawableSize(shape))
            return;

        // A nested shape takes its position from GetAccumulatedOffset, which is relative to its
        // ancestors. Any other shape uses its own emd()/emi() values.
        if (shape.ekn())
        {
            float[] offsets = GetAccumulatedOffset(shape);
            options.aors(offsets[0]);
            options.aorv(offsets[1]);
        }
        else
        {
            options.aors((float)shape.emd());
            options.aorv((float)shape.emi());
        }
        // Nested shapes and draw commands 20 and 32 use elr()/elx() as width and height. All
        // others use extent[2] and extent[3].
        if (shape.ekn() || shape.ekz() == (DrawCommand)20 || shape.ekz() == (DrawCommand)32)
        {
            options.aorz((float)shape.elr());
            options.aosb((float)shape.elx());
        }
        else
        {
            options.aorz((float)extent[2]);
            options.aosb((float)extent[3]);
        }
        options.aorc = shape.ekk();
        options.aorp(shape.ekz());
        options.aorp(shape.ekf().rgc());
        options.aorp(shape.ekg());
        options.aorn(shape.eib);
        // A non-empty emy() reference marks the text as linked. The same flag is passed to the
        // text Apply calls below so the mapping's own text does not overwrite the linked text.
        if (!string.IsNullOrEmpty(shape.emy()))
            hasLink = true;
        if (hasLink)
        {
            string reference = shape.emy();
            string linkedText = null;
            // The linked text is the cell's sen() when the cell exists and has a non-null value.
            // Otherwise it is the ToString() of what ekg().juw returns for the same reference.
            CellRecord2 cell = shape.ekf().rgk(reference);
            if (cell != null && cell.sen() != null)
                linkedText = cell.sen();
            else
                linkedText = shape.ekg().juw(reference).ToString();
            if (linkedText != null)
                options.aorp(linkedText);
        }

        // Adds kind-specific settings. Kinds with no case, such as 5, 9 or 10, only get fill,
        // outline and flip after the switch. The entry methods handle kind 5 themselves, so here
        // it arrives only as a group member.
        switch (shape.eky())
        {
            case (PacketKind)0:
                {
                    // Group members are insertion-sorted by eir() in ascending order. Because a
                    // member goes before the first existing entry with a strictly larger eir(),
                    // equal values keep their original order. Example: eir [3,1,3,2] gives [3],
                    // then [1,3], then [1,3,3], then [1,2,3,3].
                    spr3962 group = (spr3962)shape;
                    System.Collections.ArrayList children = new System.Collections.ArrayList();
                    Shape[] members = group.ajjz();
                    for (int i = 0; i < members.Length; i++)
                    {
                        Shape member = members[i];
                        if (children.Count == 0)
                        {
                            children.Add(member);
                            continue;
                        }
                        bool inserted = false;
                        for (int j = 0; j < children.Count; j++)
                        {
                            Shape existing = (Shape)children[j];
                            if (existing.eir() > member.eir())
                            {
                                children.Insert(j, member);
                                inserted = true;
                                break;
                            }
                        }
                        if (!inserted)
                            children.Add(member);
                    }

                    // Each sorted member gets its own options linked to the parent through aoqz.
                    // aora is set true so the position reset in the write methods skips it. The
                    // recursion handles nested groups, and the results are added to aoqy in sorted
                    // order.
                    for (int k = 0; k < children.Count; k++)
                    {
                        Shape child = (Shape)children[k];
                        ShapeOptions childOptions = new ShapeOptions(ShapeExportHelper.ToShapeKind(child.eky()));
                        childOptions.aoqz = options;
                        childOptions.aora = true;
                        // A kind 5 member carries its WorkbookContext2 in aord, with aorb set.
                        // This works because, as a member, it is populated here instead of going
                        // through the entry methods' kind 5 path.
                        if (child.eky() == (PacketKind)5)
                        {
                            childOptions.aorb = true;
                            childOptions.aord = ((RecordInfo)children[k]).ajwc();
                        }
                        ShapeExportHelper.PopulateShapeProperties(child, childOptions);
                        options.aoqy.Add(childOptions);
                    }
                    break;
                }
            case (PacketKind)1:
                {
                    // A freeform gets its own line-end settings from the spr4340 overload and an
                    // orientation code, but no text and no rotation.
                    spr4340 freeform = (spr4340)shape;
                    ShapeExportHelper.Apply(freeform, options);
                    ShapeExportHelper.ApplyOrientation(shape, options);
                    break;
                }
            case (PacketKind)2:
                {
                    // Labels and text boxes (kind 6) take text that respects the linked flag, plus
                    // rotation. Notes (kind 3) take the same text but no rotation.
                    spr5248 label = (spr5248)shape;
                    ShapeExportHelper.Apply(label.enm(), options, hasLink);
                    ShapeExportHelper.ApplyRotation(shape, options);
                    break;
                }
            case (PacketKind)3:
                {
                    spr2003 note = (spr2003)shape;
                    ShapeExportHelper.Apply(note.enm(), options, hasLink);
                    break;
                }
            case (PacketKind)4:
                // Kind 4 keeps the shape itself in aore. It then adds orientation, line settings
                // from the spr5913 overload, text without the linked flag, media references and
                // rotation, in that order.
                options.aore = shape;
                ShapeExportHelper.ApplyOrientation(shape, options);
                ShapeExportHelper.Apply((spr5913)shape, options);
                ShapeExportHelper.Apply(shape.enm(), options);
                ShapeExportHelper.ApplyMediaReferences(shape, options);
                ShapeExportHelper.ApplyRotation(shape, options);
                break;
            case (PacketKind)6:
                {
                    spr4028 textBox = (spr4028)shape;
                    ShapeExportHelper.Apply(textBox.enm(), options, hasLink);
                    ShapeExportHelper.ApplyRotation(shape, options);
                    break;
                }
            case (PacketKind)7:
                ShapeExportHelper.Apply(((spr10042)shape).enm(), options);
                break;
            // Kinds 8 and 24 only keep a reference to the shape in aore. Drawing them relies on
            // that reference rather than on values copied here.
            case (PacketKind)8:
            case (PacketKind)24:
                options.aore = shape;
                break;
            case (PacketKind)11:
                {
                    spr1720 control = (spr1720)shape;
                    ShapeExportHelper.Apply(control.enm(), options);
                    // Besides its text, a control sets one more option from its onq() value,
                    // passed through the spr1378 overload of Map.
                    options.aorp(ShapeExportHelper.Map(control.onq()));
                    break;
                }
            case (PacketKind)12:
                {
                    spr2399 button = (spr2399)shape;
                    ShapeExportHelper.Apply(button.enm(), options);
                    // The button's alqo() flag selects spr2943 value 1 when true and 0 when false.
                    if (button.alqo())
                        options.aorp((spr2943)1);
                    else
                        options.aorp((spr2943)0);
                    break;
                }
            case (PacketKind)14:
                ShapeExportHelper.Apply(((SessionPacket)shape).enm(), options);
                break;
            case (PacketKind)18:
                {
                    spr6159 list = (spr6159)shape;
                    // List items are read only when ahlv() is non-empty. Each row from abqf to
                    // abqg inclusive is read from column abqh and appended to aosw(). For example,
                    // rows 2 to 4 add three values, and abqf greater than abqg adds none. ahmb()
                    // is added as an IList only when it is non-null.
                    if (list.ahlv() != null && list.ahlv() != "")
                    {
                        for (int row = list.ahlw().abqf; row <= list.ahlw().abqg; row++)
                        {
                            string value = list.ekg().jvc().aecj(row, list.ahlw().abqh, false).sen();
                            options.aosw().Add(value);
                        }
                        if (list.ahmb() != null)
                            options.aorp((System.Collections.IList)list.ahmb());
                    }
                    break;
                }
            case (PacketKind)19:
                ShapeExportHelper.Apply(((spr979)shape).enm(), options);
                break;
            case (PacketKind)20:
                {
                    spr652 comboBox = (spr652)shape;
                    // Works like the list case, using the combo box's aawf()/aawi() range. The
                    // extra value aawl() goes to aosm instead of aorp.
                    if (comboBox.aawf() != null && comboBox.aawf() != "")
                    {
                        for (int row = comboBox.aawi().abqf; row <= comboBox.aawi().abqg; row++)
                        {
                            string value = comboBox.ekg().jvc().aecj(row, comboBox.aawi().abqh, false).sen();
                            options.aosw().Add(value);
                        }
                        if (comboBox.aawl() != null)
                            options.aosm(comboBox.aawl());
                    }
                    break;
                }
            case (PacketKind)25:
                // Kind 25 takes its text mapping from ajkc().rmn() rather than from enm().
                ShapeExportHelper.Apply(((spr2705)shape).ajkc().rmn(), options);
                break;
            case (PacketKind)29:
                // Kind 29 follows kind 4 but without the spr5913 line settings.
                options.aore = shape;
                ShapeExportHelper.ApplyOrientation(shape, options);
                ShapeExportHelper.Apply(shape.enm(), options);
                ShapeExportHelper.ApplyMediaReferences(shape, options);
                ShapeExportHelper.ApplyRotation(shape, options);
                break;
            case (PacketKind)30:
                // Kind 30 takes line settings from the spr2482 overload. It applies media
                // references before text, and it alone adds path data through ApplyPaths.
                options.aore = shape;
                ShapeExportHelper.ApplyOrientation(shape, options);
                ShapeExportHelper.Apply((spr2482)shape, options);
                ShapeExportHelper.ApplyMediaReferences(shape, options);
                ShapeExportHelper.Apply(shape.enm(), options);
                ShapeExportHelper.ApplyRotation(shape, options);
                ShapeExportHelper.ApplyPaths(shape, options);
                break;
            default:
                break;
        }
        // Fill, outline and flip run for every shape that passed the early exits, including groups
        // and kinds without a case above.
        ShapeExportHelper.ApplyFill(shape, options);
        ShapeExportHelper.ApplyOutline(shape, options);
        ShapeExportHelper.ApplyFlip(shape, options);
    }

    /// <summary>
    /// Copies the two flip flags from ekh().aubl(): altj() into aosb and altd() into aosm. The
    /// Apply(Shape, ShapeOptions) overload sets the same two values in the other order.
    /// </summary>
    private static void ApplyFlip(Shape shape, ShapeOptions options)
    {
        options.aosb(shape.ekh().aubl().altj());
        options.aosm(shape.ekh().aubl().altd());
    }

    /// <summary>
    /// Builds path groups from eob().rlm(). An empty list returns before anything is set, so the
    /// options keep whatever collection they had. Items without ahmj are skipped, so if every item
    /// is skipped an empty collection is still stored.
    /// </summary>
    private static void ApplyPaths(Shape shape, ShapeOptions options)
    {
        System.Collections.ArrayList items = shape.eob().rlm();
        spr9836 collection = new spr9836();
        System.Collections.ArrayList groups = new System.Collections.ArrayList();
        if (items.Count == 0)
            return;
        foreach (spr4115 item in items)
        {
            if (!item.ahmj)
                continue;

            System.Collections.ArrayList entries = new System.Collections.ArrayList();
            spr2602 group = new spr2602();
            foreach (spr5378 point in item.ahmn())
            {
                spr3263 entry = new spr3263();
                // Each point becomes an entry holding its mapped type, from the spr3906 overload,
                // and its onc() value, kept in the point order of ahmn().
                entry.amqu(ShapeExportHelper.Map(point.onb()));
                entry.amqu(point.onc());
                entries.Add(entry);
            }
            group.aihz(entries);
            group.aiia(item.ahml);
            group.aihz(item.ahmk);
            groups.Add(group);
        }
        collection.absj(groups);
        options.aorp(collection);
    }

    /// <summary>
    /// Values 0 to 4 keep their number, 6 becomes 5, and anything else, including 5, becomes 6.
    /// </summary>
    private static spr9585 Map(spr3906 value)
    {
        switch (value)
        {
            case (spr3906)0:
                return (spr9585)0;
            case (spr3906)1:
                return (spr9585)1;
            case (spr3906)2:
                return (spr9585)2;
            case (spr3906)3:
                return (spr9585)3;
            case (spr3906)4:
                return (spr9585)4;
            case (spr3906)6:
                return (spr9585)5;
        }
        return (spr9585)6;
    }

    /// <summary>
    /// Collects the numbers of media links. aork is created whenever ejo() is non-null, even when
    /// rlw() then turns out to be null and nothing is added.
    /// </summary>
    private static void ApplyMediaReferences(Shape shape, ShapeOptions options)
    {
        if (shape.ejo() == null)
            return;
        options.aork = new spr4274();
        spr937 links = shape.ejo();
        if (links.rlw() == null)
            return;
        foreach (spr5469 link in links.rlw())
        {
            // Names are lowercased before the prefix test, so the match ignores case. The string
            // from RecordTableEnumerator.b("", 4) is the prefix compared against.
            string name = link.rlr.ToLower();
            if (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            {
                //如果找到媒体文件 
                string number = name.Substring(4).Trim();
                // The text after the first four characters is trimmed. It is added to ktf only
                // when WorkbookHelper.IsNumber accepts it. For example, a remainder of " 12" adds
                // 12.
                if (WorkbookHelper.IsNumber(number))
                    options.aork.ktf.Add(int.Parse(number));
            }
        }
    }

    /// <summary>
    /// Draw commands 0, 20, 32 and 34 may have zero in one dimension but not in both, and neither
    /// may be negative. Every other command needs both width and height above zero. Example: 0 x 50
    /// passes with command 20 but fails with command 1.
    /// </summary>
    private static bool HasDrawableSize(Shape shape)
    {
        DrawCommand kind = shape.ekz();
        if (kind == (DrawCommand)0 || kind == (DrawCommand)20 || kind == (DrawCommand)32 || kind == (DrawCommand)34)
        {
            if (shape.elr() == 0 && shape.elx() == 0)
                return false;
            return shape.elr() >= 0 && shape.elx() >= 0;
        }
        return shape.elr() > 0 && shape.elx() > 0;
    }

    /// <summary>
    /// Turns a transparency into alpha as (1 - transparency) * 255, truncated. For example, 0.25
    /// gives 191 and 0 gives 255. A transparency outside 0 to 1 gives an alpha outside 0 to 255,
    /// which Color.FromArgb rejects with an ArgumentException.
    /// </summary>
    private static System.Drawing.Color Adjust(double transparency, System.Drawing.Color color)
    {
        return System.Drawing.Color.FromArgb((int)((1 - transparency) * 255), color);
    }

    /// <summary>
    /// The fill object is taken from aosg() and stored back before the switch, so the gradient and
    /// pattern cases write into the instance the options hold. Stages 1 and 5 only set the flag to
    /// true. Stages with no case change nothing further.
    /// </summary>
    private static void ApplyFill(Shape shape, ShapeOptions options)
    {
        StyleApplier style = shape.ejk();
        spr4986 fill = options.aosg().absr();
        options.aosg().absq(fill);
        PatternKind stage = shape.ejk().GetStage();
        switch (stage)
        {
            case (PatternKind)0:
                options.aosg().absq(false);
                // Stage 0 with an eiv() value gets a fully opaque color resolved against the
                // workbook, but only when aqgh exists and its aqgk converts to a non-zero int. In
                // both stage 0 branches the fill object is cleared with null.
                if (shape.eiv() != null)
                {
                    if (shape.eiv().aqgh != null && System.Convert.ToInt32(shape.eiv().aqgh.aqgk) != 0)
                        options.aosg().absq(Adjust(0, shape.eiv().aqgh.aqgl.fqa(shape.ekf().rgc())));
                    options.aosg().absq((spr4986)null);
                }
                else
                {
                    options.aosg().absq(true);
                    options.aosg().absq((spr4986)null);
                }
                break;
            case (PatternKind)1:
                options.aosg().absq(true);
                break;
            case (PatternKind)2:
                options.aosg().absq(false);
                // Stage 2 uses the font writer's color with its transparency turned into alpha by
                // Adjust, then clears the fill object.
                options.aosg().absq(Adjust(style.GetFontWriter().arlx(), style.GetFontWriter().arlw()));
                options.aosg().absq((spr4986)null);
                break;
            case (PatternKind)3:
                options.aosg().absq(false);
                Apply(shape, fill.arup());
                break;
            case (PatternKind)4:
                options.aosg().absq(false);
                ShapeExportHelper.Apply(shape.ejk(), fill.aruo());
                if (style.GetShapeWriter().adum() != null)
                {
                    // Image bytes become a System.Drawing.Image whose clip path is the aosf()
                    // rectangle. GDI+ requires the stream behind Image.FromStream to stay open
                    // while the image is in use, so the MemoryStream is not disposed here. Data
                    // that is not a valid image makes FromStream throw ArgumentException.
                    byte[] data = style.GetShapeWriter().adum();
                    System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
                    System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                    path.AddRectangle(options.aosf());
                    fill.aruq(image, path);
                }
                break;
            case (PatternKind)5:
                options.aosg().absq(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Values 1 and 2 trade places (1 becomes 2 and 2 becomes 1), 0 and 3 keep their number, and
    /// anything else becomes 1.
    /// </summary>
    internal static spr1119 Map(spr5092 value)
    {
        switch (value)
        {
            case (spr5092)0:
                return (spr1119)0;
            case (spr5092)1:
                return (spr1119)2;
            case (spr5092)2:
                return (spr1119)1;
            case (spr5092)3:
                return (spr1119)3;
            default:
                return (spr1119)1;
        }
    }

    /// <summary>
    /// Values 0 to 4 keep their number, and anything else becomes 5.
    /// </summary>
    internal static FillMode Map(spr1622 value)
    {
        switch (value)
        {
            case (spr1622)0:
                return (FillMode)0;
            case (spr1622)1:
                return (FillMode)1;
            case (spr1622)2:
                return (FillMode)2;
            case (spr1622)3:
                return (FillMode)3;
            case (spr1622)4:
                return (FillMode)4;
        }
        return (FillMode)5;
    }

    /// <summary>
    /// Fills a gradient from the style's value writer. It does nothing if there is none. The angle
    /// comes from ryq(), two mapped settings from ryo() and ryp(), and then one stop per entry of
    /// ryi().
    /// </summary>
    private static void Apply(Shape shape, spr615 gradient)
    {
        if (shape.ejk().GetValueWriter() == null)
            return;
        Workbook2 workbook = shape.ekf().rgc();
        ValueWriter writer = shape.ejk().GetValueWriter();
        gradient.fuy((float)writer.ryq());
        gradient.fux(ShapeExportHelper.Map(writer.ryo()));
        gradient.fux(ShapeExportHelper.Map(writer.ryp()));

        for (int i = 0; i < writer.ryi().Count; i++)
        {
            spr7696 stop = writer.ryi().ampb(i);
            int rgb = stop.kqt.fpx(workbook);
            int red = rgb & 0xff;
            int green = (rgb & 0xff00) >> 8;
            int blue = (rgb & 0xff0000) >> 16;
            System.Drawing.Color color = System.Drawing.Color.FromArgb(stop.kqz() * 255 / 100, red, green, blue);

            color = stop.kqx().Color;
            red = color.R;
            color = stop.kqx().Color;
            green = color.G;
            color = stop.kqx().Color;
            blue = color.B;
            // Each stop's alpha is kqz() as a percentage scaled by integer math, so 50 gives 50 *
            // 255 / 100 = 127. The RGB comes from kqx().Color, and the stop sits at position
            // kqv().
            System.Drawing.Color stopColor = System.Drawing.Color.FromArgb(stop.kqz() * 255 / 100, red, green, blue);
            gradient.fuz().akev(stopColor, (float)stop.kqv());
        }
    }

    /// <summary>
    /// Fills a pattern from the style's shape writer and does nothing if there is none. The adun()
    /// flag is stored and also picks the source: aduj() when false and adup() when true, each
    /// supplying its own set of values.
    /// </summary>
    private static void Apply(StyleApplier style, spr7028 pattern)
    {
        ShapeWriter writer = style.GetShapeWriter();
        if (writer == null)
            return;
        pattern.abrk(writer.adun());
        if (!writer.adun())
        {
            pattern.abrk(ShapeExportHelper.Map(writer.aduj().fsx()));
            pattern.abrk(writer.aduj().fsz());
            pattern.abrs(writer.aduj().fte());
            pattern.abrp(writer.aduj().fta());
            pattern.abrx(writer.aduj().ftc());
            pattern.abru(writer.aduj().fsy());
        }
        else
        {
            pattern.abro(writer.adup().amog());
            pattern.abrm(writer.adup().amoi());
            pattern.abrr(writer.adup().amoj());
            pattern.abrt(writer.adup().amoh());
            pattern.abrk(ShapeExportHelper.Map(writer.adup().amol()));
            pattern.abrk(ShapeExportHelper.Map(writer.adup().amok()));
        }
    }

    /// <summary>
    /// The outline is disabled when aati() is false, and then nothing else is set. Otherwise it
    /// gets dash and join styles, a width, and a color whose alpha comes from aatp().
    /// </summary>
    private static void ApplyOutline(Shape shape, ShapeOptions options)
    {
        options.aosh().aihk(!shape.ejf().aati());
        if (shape.ejf().aati())
        {
            spr7135 line = shape.ejf();
            options.aosh().aihk(ShapeExportHelper.Map(line.aato()));
            options.aosh().aihk(ShapeExportHelper.Map(line.aatk()));
            // Width is aatt() scaled by rgd()/72 and rounded half up. For example, 3 at 96 gives 4
            // + 0.5, which is 4. A result below 1.01 is raised to 1.01, so 0.75 at 96 (1.0 + 0.5,
            // which is 1) ends as 1.01.
            options.aosh().aihk((float)((int)(line.aatt() * shape.ekf().rgd() / 72d + 0.5)));
            if (options.aosh().aihq() < 1.01f)
            {
                options.aosh().aihk(1.01f);
            }
            options.aosh().aihn(ShapeExportHelper.Adjust(line.aatp(), line.aatm()));
        }
    }

    /// <summary>
    /// Sets six line values from the freeform's onh() to ong() accessors, each translated through
    /// the Map overload that matches its type.
    /// </summary>
    private static void Apply(spr4340 freeform, ShapeOptions options)
    {
        options.aosh().aihk(ShapeExportHelper.Map(freeform.onh()));
        options.aosh().aihk(ShapeExportHelper.Map(freeform.oni()));
        options.aosh().aihn(ShapeExportHelper.Map(freeform.onj()));
        options.aosh().aihn(ShapeExportHelper.Map(freeform.onk()));
        options.aosh().aihn(ShapeExportHelper.Map(freeform.onl()));
        options.aosh().aihk(ShapeExportHelper.Map(freeform.ong()));
    }

    /// <summary>
    /// Applies the same six line values, read from ejf(), as the spr5913 and spr2577 overloads.
    /// </summary>
    private static void Apply(spr2482 shape, ShapeOptions options)
    {
        options.aosh().aihk(ShapeExportHelper.Map(shape.ejf().aatu()));
        options.aosh().aihk(ShapeExportHelper.Map(shape.ejf().aatw()));
        options.aosh().aihn(ShapeExportHelper.Map(shape.ejf().aatv()));
        options.aosh().aihn(ShapeExportHelper.Map(shape.ejf().aatj()));
        options.aosh().aihn(ShapeExportHelper.Map(shape.ejf().aatr()));
        options.aosh().aihk(ShapeExportHelper.Map(shape.ejf().aatx()));
    }

    private static void Apply(spr5913 shape, ShapeOptions options)
    {
        options.aosh().aihk(ShapeExportHelper.Map(shape.ejf().aatu()));
        options.aosh().aihk(ShapeExportHelper.Map(shape.ejf().aatw()));
        options.aosh().aihn(ShapeExportHelper.Map(shape.ejf().aatv()));
        options.aosh().aihn(ShapeExportHelper.Map(shape.ejf().aatj()));
        options.aosh().aihn(ShapeExportHelper.Map(shape.ejf().aatr()));
        options.aosh().aihk(ShapeExportHelper.Map(shape.ejf().aatx()));
    }

    /// <summary>
    /// Text for shapes whose text is never linked: the mapping's own text is applied through the
    /// same path, with the linked flag false.
    /// </summary>
    private static void Apply(Mapping mapping, ShapeOptions options)
    {
        ShapeExportHelper.Apply(mapping, options, false);
    }

    /// <summary>
    /// Sets text, font, color and alignment from a mapping. When linked is true the text already in
    /// the options is kept. Null text becomes empty, and empty text returns before any font or run
    /// is set. Runs are added only when tqy() holds.
    /// </summary>
    private static void Apply(Mapping mapping, ShapeOptions options, bool linked)
    {
        if (!linked)
            options.aorp(mapping.tqq());
        if (options.aost() == null)
            options.aorp(string.Empty);
        if (options.aost() == "")
            return;

        if (mapping.tqu() != null)
        {
            // The font and its opaque color come from tqt(), but only when tqu() is non-null. The
            // three alignment-like values and tqi() are set either way.
            options.aorp(ShapeExportHelper.Map(mapping.tqt()));
            options.aorp(System.Drawing.Color.FromArgb(255, mapping.tqt().vjq()));
        }
        options.aorp(ShapeExportHelper.Map(mapping.tqo()));
        options.aosm(ShapeExportHelper.Map(mapping.tqp()));
        options.aorp(ShapeExportHelper.Map(mapping.tqn()));
        options.aosm(mapping.tqi());
        if (!mapping.tqy())
            return;

        System.Collections.ArrayList runs = mapping.tqz();
        string text = options.aost();
        int start = 0;
        int length = 0;
        // Each run covers text from ajul() for ajuk() characters. Runs starting at or past the end
        // are skipped. A run is clamped when start + 1 + length exceeds the text, and the last run
        // is stretched to the end. Example with "HelloWorld": (0,5) gives "Hello", and a last run
        // (5,3) becomes "World".
        for (int i = 0; i < runs.Count; i++)
        {
            RankedItem run = (RankedItem)runs[i];
            start = run.ajul();
            if (run.ajul() >= text.Length)
                continue;
            length = run.ajuk();
            if (run.ajul() + 1 + run.ajuk() > text.Length)
                length = text.Length - run.ajul();
            if (i == runs.Count - 1 && text.Length > run.ajul() + run.ajuk())
                length = text.Length - run.ajul();

            string part = text.Substring(start, length);

            Annotation annotation;
            // A run with its own ajun() value uses ajum() as its annotation, and the others fall
            // back to the mapping's tqt(). The aorp color call inside the loop is overwritten by
            // each run, so the last run's color remains.
            if (run.ajun() != null)
                annotation = run.ajum();
            else
                annotation = mapping.tqt();
            System.Drawing.Font font = ShapeExportHelper.Map(annotation);
            options.aorp(System.Drawing.Color.FromArgb(255, annotation.vjq()));
            spr2362 segment = new spr2362(part, font, System.Drawing.Color.FromArgb(255, annotation.vjq()), (spr2767)2);
            options.aosu().Add(segment);
        }
    }

    /// <summary>
    /// Sets orientation code aoqx from the flip flags. For most commands: no flip gives 1,
    /// horizontal only 4, vertical only 2, and both 3. Commands 20 and 32 read rotation too. At 90,
    /// 180 and 270 only some flip combinations set a code, and rotations other than 0, 90, 180 and
    /// 270 leave aoqx unchanged.
    /// </summary>
    private static void ApplyOrientation(Shape shape, ShapeOptions options)
    {
        DrawCommand kind = shape.ekz();
        double rotation = shape.ejv();
        bool flipH = shape.ekh().aubl().altj();
        bool flipV = shape.ekh().aubl().altd();
        if (kind == (DrawCommand)20 || kind == (DrawCommand)32)
        {
            if (rotation == 0)
            {
                if (flipV)
                    options.aoqx = flipH ? 3 : 2;
                else
                    options.aoqx = flipH ? 4 : 1;
            }
            else if (rotation == 90)
            {
                // At 90 degrees, both flips give 2 and no flips give 4. One flip alone leaves aoqx
                // as it was.
                if (flipV && flipH)
                    options.aoqx = 2;
                else if (!flipV && !flipH)
                    options.aoqx = 4;
            }
            else if (rotation == 180)
            {
                // At 180 degrees a horizontal flip leaves aoqx unchanged. Otherwise a vertical
                // flip gives 4 and no flip gives 3.
                if (!flipH)
                    options.aoqx = flipV ? 4 : 3;
            }
            else if (rotation == 270)
            {
                // At 270 degrees a horizontal flip alone gives 1 and a vertical flip alone gives
                // 3. Both or neither leave aoqx unchanged.
                if (!flipV && flipH)
                    options.aoqx = 1;
                else if (flipV && !flipH)
                    options.aoqx = 3;
            }
        }
        else
        {
            if (flipV)
                options.aoqx = flipH ? 3 : 2;
            else
                options.aoqx = flipH ? 4 : 1;
        }
    }

    /// <summary>
    /// Builds a System.Drawing.Font by adding bold, italic, strikeout and underline flags; any
    /// non-zero vjj() counts as underline. This Font constructor takes the size in points, so vjm()
    /// is used as points.
    /// </summary>
    internal static System.Drawing.Font Map(Annotation annotation)
    {
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        if (annotation.viz())
        {
            style |= System.Drawing.FontStyle.Bold;
        }
        if (annotation.vix())
        {
            style |= System.Drawing.FontStyle.Italic;
        }
        if (annotation.vjd())
        {
            style |= System.Drawing.FontStyle.Strikeout;
        }
        if ((int)annotation.vjj() != 0)
        {
            style |= System.Drawing.FontStyle.Underline;
        }
        double size = annotation.vjm();
        return new System.Drawing.Font(annotation.viy(), (float)size, style);
    }

    /// <summary>
    /// Treats a fully transparent color as opaque: alpha 0 with RGB (10,20,30) becomes
    /// (255,10,20,30). Any other alpha is kept.
    /// </summary>
    private static System.Drawing.Color Map(System.Drawing.Color color)
    {
        if (color.A == 0)
        {
            return System.Drawing.Color.FromArgb(255, color);
        }
        else
            return color;
    }

    /// <summary>
    /// Brightness below 0.5 scales the channels toward black, above 0.5 moves them toward white,
    /// and exactly 0.5 returns the color unchanged. Example with R at 200: 0.25 gives factor 0.5
    /// and R 100, and 0.75 gives 200 + 55 * 0.5, which is 227. The new colors use the RGB-only
    /// FromArgb, so their alpha is 255.
    /// </summary>
    private static System.Drawing.Color Adjust(System.Drawing.Color color, double brightness)
    {
        if (brightness < 0.5)
        {
            double factor = brightness * 2;
            color = System.Drawing.Color.FromArgb((int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
        }
        else if (brightness > 0.5)
        {
            double factor = (brightness - 0.5) * 2;
            color = System.Drawing.Color.FromArgb((int)(color.R + (255 - color.R) * factor), (int)(color.G + (255 - color.G) * factor), (int)(color.B + (255 - color.B) * factor));
        }
        return color;
    }

    // 修改渐变光圈
    private static System.Drawing.Drawing2D.ColorBlend Adjust(System.Drawing.Drawing2D.ColorBlend blend, int mode)
    {
        System.Drawing.Drawing2D.ColorBlend result = new System.Drawing.Drawing2D.ColorBlend();
        System.Drawing.Color[] colors = null;
        float[] positions = null;
        int count = blend.Colors.Length;
        switch (mode)
        {
            case 1:
                return blend;
            case 2:
                colors = new System.Drawing.Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[count - i - 1];
                    positions[i] = (1 - blend.Positions[count - i - 1]);
                }
                break;
            case 3:
                count = count * 2 - 1;
                colors = new System.Drawing.Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[i];
                    positions[i] = blend.Positions[i] / 2;
                }
                for (int i = 0; i < blend.Colors.Length - 1; i++)
                {
                    colors[count - i - 1] = colors[i];
                    positions[count - i - 1] = (1 - positions[i]);
                }
                break;
            case 4:
                count = count * 2 - 1;
                colors = new System.Drawing.Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[blend.Colors.Length - i - 1];
                    positions[i] = (1 - blend.Positions[blend.Colors.Length - i - 1]) / 2;
                }
                for (int i = 0; i < blend.Colors.Length - 1; i++)
                {
                    colors[count - i - 1] = colors[i];
                    positions[count - i - 1] = (1 - positions[i]);
                }
                break;
        }
        result.Colors = colors;
        result.Positions = positions;
        return result;
    }

    /// <summary>
    /// Listed kinds keep their number. Any kind absent from the list, including 4, 9 and 10, maps
    /// to 30, so PopulateShapeProperties treats its options like kind 30.
    /// </summary>
    internal static spr10790 ToShapeKind(PacketKind kind)
    {
        switch (kind)
        {
            case (PacketKind)0:
                return (spr10790)0;
            case (PacketKind)1:
                return (spr10790)1;
            case (PacketKind)2:
                return (spr10790)2;
            case (PacketKind)3:
                return (spr10790)3;
            case (PacketKind)5:
                return (spr10790)5;
            case (PacketKind)6:
                return (spr10790)6;
            case (PacketKind)7:
                return (spr10790)7;
            case (PacketKind)8:
                return (spr10790)8;
            case (PacketKind)11:
                return (spr10790)11;
            case (PacketKind)12:
                return (spr10790)12;
            case (PacketKind)14:
                return (spr10790)14;
            case (PacketKind)18:
                return (spr10790)18;
            case (PacketKind)19:
                return (spr10790)19;
            case (PacketKind)20:
                return (spr10790)20;
            case (PacketKind)24:
                return (spr10790)24;
            case (PacketKind)25:
                return (spr10790)25;
            case (PacketKind)29:
                return (spr10790)29;
            case (PacketKind)30:
                return (spr10790)30;
            default:
                return (spr10790)30;
        }
    }

    /// <summary>
    /// Values 0 to 7 keep their number, and anything else becomes 6.
    /// </summary>
    private static spr8921 Map(spr233 value)
    {
        switch (value)
        {
            case (spr233)0:
                return (spr8921)0;
            case (spr233)1:
                return (spr8921)1;
            case (spr233)2:
                return (spr8921)2;
            case (spr233)3:
                return (spr8921)3;
            case (spr233)4:
                return (spr8921)4;
            case (spr233)5:
                return (spr8921)5;
            case (spr233)6:
                return (spr8921)6;
            case (spr233)7:
                return (spr8921)7;
        }
        return (spr8921)6;
    }
    /// <summary>
    /// Values 0 to 4 keep their number, and anything else becomes 0.
    /// </summary>
    private static spr3512 Map(spr8209 value)
    {
        switch (value)
        {
            case (spr8209)0:
                return (spr3512)0;
            case (spr8209)1:
                return (spr3512)1;
            case (spr8209)2:
                return (spr3512)2;
            case (spr8209)3:
                return (spr3512)3;
            case (spr8209)4:
                return (spr3512)4;
        }
        return (spr3512)0;
    }
    /// <summary>
    /// Values 1 to 5 keep their number, and anything else, including 0, becomes 0.
    /// </summary>
    private static spr2626 Map(spr6432 value)
    {
        switch (value)
        {
            case (spr6432)1:
                return (spr2626)1;
            case (spr6432)2:
                return (spr2626)2;
            case (spr6432)3:
                return (spr2626)3;
            case (spr6432)4:
                return (spr2626)4;
            case (spr6432)5:
                return (spr2626)5;
        }
        return (spr2626)0;
    }
    /// <summary>
    /// Values 0 to 2 keep their number, and anything else becomes 0.
    /// </summary>
    private static spr410 Map(spr1378 value)
    {
        switch (value)
        {
            case (spr1378)0:
                return (spr410)0;
            case (spr1378)1:
                return (spr410)1;
            case (spr1378)2:
                return (spr410)2;
        }
        return (spr410)0;
    }

    /// <summary>
    /// Values 0 to 2 keep their number, and anything else becomes 0.
    /// </summary>
    private static spr2935 Map(PrefixKind value)
    {
        switch (value)
        {
            case (PrefixKind)0:
                return (spr2935)0;
            case (PrefixKind)1:
                return (spr2935)1;
            case (PrefixKind)2:
                return (spr2935)2;
            default:
                return (spr2935)0;
        }
    }

    /// <summary>
    /// Values 0 to 2 keep their number, and anything else becomes 0, the same value the button case
    /// uses when alqo() is false.
    /// </summary>
    private static spr2943 Map(belsarel53 value)
    {
        switch (value)
        {
            case (belsarel53)0:
                return (spr2943)0;
            case (belsarel53)1:
                return (spr2943)1;
            case (belsarel53)2:
                return (spr2943)2;
            default:
                return (spr2943)0;
        }
    }

    /// <summary>
    /// Maps values 2 to 49 to GDI+ hatch styles. Value 13 gives Percent25, which sits outside the
    /// rising percentage run of 2 to 12. Values 0, 1 and anything above 49 fall back to Cross, the
    /// same style as 45.
    /// </summary>
    private static System.Drawing.Drawing2D.HatchStyle Map(Phase value)
    {
        switch (value)
        {
            case (Phase)2:
                return System.Drawing.Drawing2D.HatchStyle.Percent05;
            case (Phase)3:
                return System.Drawing.Drawing2D.HatchStyle.Percent10;
            case (Phase)4:
                return System.Drawing.Drawing2D.HatchStyle.Percent20;
            case (Phase)5:
                return System.Drawing.Drawing2D.HatchStyle.Percent30;
            case (Phase)6:
                return System.Drawing.Drawing2D.HatchStyle.Percent40;
            case (Phase)7:
                return System.Drawing.Drawing2D.HatchStyle.Percent50;
            case (Phase)8:
                return System.Drawing.Drawing2D.HatchStyle.Percent60;
            case (Phase)9:
                return System.Drawing.Drawing2D.HatchStyle.Percent70;
            case (Phase)10:
                return System.Drawing.Drawing2D.HatchStyle.Percent75;
            case (Phase)11:
                return System.Drawing.Drawing2D.HatchStyle.Percent80;
            case (Phase)12:
                return System.Drawing.Drawing2D.HatchStyle.Percent90;
            case (Phase)13:
                return System.Drawing.Drawing2D.HatchStyle.Percent25;
            case (Phase)14:
                return System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;
            case (Phase)15:
                return System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;
            case (Phase)16:
                return System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
            case (Phase)17:
                return System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
            case (Phase)18:
                return System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal;
            case (Phase)19:
                return System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal;
            case (Phase)20:
                return System.Drawing.Drawing2D.HatchStyle.LightVertical;
            case (Phase)21:
                return System.Drawing.Drawing2D.HatchStyle.LightHorizontal;
            case (Phase)22:
                return System.Drawing.Drawing2D.HatchStyle.NarrowVertical;
            case (Phase)23:
                return System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal;
            case (Phase)24:
                return System.Drawing.Drawing2D.HatchStyle.DarkVertical;
            case (Phase)25:
                return System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;
            case (Phase)26:
                return System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal;
            case (Phase)27:
                return System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal;
            case (Phase)28:
                return System.Drawing.Drawing2D.HatchStyle.DashedVertical;
            case (Phase)29:
                return System.Drawing.Drawing2D.HatchStyle.DashedHorizontal;
            case (Phase)30:
                return System.Drawing.Drawing2D.HatchStyle.SmallConfetti;
            case (Phase)31:
                return System.Drawing.Drawing2D.HatchStyle.LargeConfetti;
            case (Phase)32:
                return System.Drawing.Drawing2D.HatchStyle.ZigZag;
            case (Phase)33:
                return System.Drawing.Drawing2D.HatchStyle.Wave;
            case (Phase)34:
                return System.Drawing.Drawing2D.HatchStyle.DiagonalBrick;
            case (Phase)35:
                return System.Drawing.Drawing2D.HatchStyle.HorizontalBrick;
            case (Phase)36:
                return System.Drawing.Drawing2D.HatchStyle.Weave;
            case (Phase)37:
                return System.Drawing.Drawing2D.HatchStyle.Plaid;
            case (Phase)38:
                return System.Drawing.Drawing2D.HatchStyle.Divot;
            case (Phase)39:
                return System.Drawing.Drawing2D.HatchStyle.DottedGrid;
            case (Phase)40:
                return System.Drawing.Drawing2D.HatchStyle.DottedDiamond;
            case (Phase)41:
                return System.Drawing.Drawing2D.HatchStyle.Shingle;
            case (Phase)42:
                return System.Drawing.Drawing2D.HatchStyle.Trellis;
            case (Phase)43:
                return System.Drawing.Drawing2D.HatchStyle.Sphere;
            case (Phase)44:
                return System.Drawing.Drawing2D.HatchStyle.SmallGrid;
            case (Phase)45:
                return System.Drawing.Drawing2D.HatchStyle.Cross;
            case (Phase)46:
                return System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard;
            case (Phase)47:
                return System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard;
            case (Phase)48:
                return System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond;
            case (Phase)49:
                return System.Drawing.Drawing2D.HatchStyle.SolidDiamond;
        }
        return System.Drawing.Drawing2D.HatchStyle.Cross;
    }

    /// <summary>
    /// Values 0 to 5 keep their number, and anything else becomes 4.
    /// </summary>
    internal static ZoomLevel Map(FillMode6 value)
    {
        switch (value)
        {
            case (FillMode6)0:
                return (ZoomLevel)0;
            case (FillMode6)1:
                return (ZoomLevel)1;
            case (FillMode6)2:
                return (ZoomLevel)2;
            case (FillMode6)3:
                return (ZoomLevel)3;
            case (FillMode6)4:
                return (ZoomLevel)4;
            case (FillMode6)5:
                return (ZoomLevel)5;
        }
        return (ZoomLevel)4;
    }
    /// <summary>
    /// Shifts 1 to 4 down to 0 to 3. Any other int also yields 0, so 1 and out-of-range input give
    /// the same result.
    /// </summary>
    internal static spr476 Map(int value)
    {
        switch (value)
        {
            case 1:
                return (spr476)0;
            case 2:
                return (spr476)1;
            case 3:
                return (spr476)2;
            case 4:
                return (spr476)3;
            default:
                return (spr476)0;
        }
    }

    /// <summary>
    /// Values 0, 1 and 2 all become 0, 3 becomes 2, and 4 to 8 keep their number. Anything else
    /// becomes 7. No input produces 1 or 3.
    /// </summary>
    private static spr9293 Map(spr1843 value)
    {
        switch (value)
        {
            case (spr1843)0:
                return (spr9293)0;
            case (spr1843)1:
                return (spr9293)0;
            case (spr1843)2:
                return (spr9293)0;
            case (spr1843)3:
                return (spr9293)2;

            case (spr1843)4:
                return (spr9293)4;

            case (spr1843)5:
                return (spr9293)5;

            case (spr1843)6:
                return (spr9293)6;

            case (spr1843)7:
                return (spr9293)7;

            case (spr1843)8:
                return (spr9293)8;
        }
        return (spr9293)7;
    }

    /// <summary>
    /// Values 1 to 3 keep their number, and anything else, including 0, becomes 0.
    /// </summary>
    private static spr9694 Map(spr7048 value)
    {
        switch (value)
        {
            case (spr7048)1:
                return (spr9694)1;
            case (spr7048)2:
                return (spr9694)2;
            case (spr7048)3:
                return (spr9694)3;
            default:
                return (spr9694)0;
        }
    }

    /// <summary>
    /// Values 1 and 2 keep their number, and anything else becomes 0.
    /// </summary>
    private static spr5543 Map(RichTextRun value)
    {
        switch (value)
        {
            case (RichTextRun)1:
                return (spr5543)1;
            case (RichTextRun)2:
                return (spr5543)2;
        }
        return (spr5543)0;
    }

    /// <summary>
    /// Values 0 to 9 keep their number, and anything else becomes 1.
    /// </summary>
    internal static ShapeKind2 Map(AlignMode value)
    {
        switch (value)
        {
            case (AlignMode)0:
                return (ShapeKind2)0;
            case (AlignMode)1:
                return (ShapeKind2)1;
            case (AlignMode)2:
                return (ShapeKind2)2;
            case (AlignMode)3:
                return (ShapeKind2)3;
            case (AlignMode)4:
                return (ShapeKind2)4;
            case (AlignMode)5:
                return (ShapeKind2)5;
            case (AlignMode)6:
                return (ShapeKind2)6;
            case (AlignMode)7:
                return (ShapeKind2)7;
            case (AlignMode)8:
                return (ShapeKind2)8;
            case (AlignMode)9:
                return (ShapeKind2)9;
        }
        return (ShapeKind2)1;
    }
    /// <summary>
    /// Values 0 to 3 keep their number, and anything else becomes 2.
    /// </summary>
    internal static FillMode4 Map(spr971 value)
    {
        switch (value)
        {
            case (spr971)0:
                return (FillMode4)0;
            case (spr971)1:
                return (FillMode4)1;
            case (spr971)2:
                return (FillMode4)2;
            case (spr971)3:
                return (FillMode4)3;
        }
        return (FillMode4)2;
    }
    /// <summary>
    /// 设置图形旋转
    /// </summary>
    /// <param name="shape"></param>
    /// <param name="options"></param>
    private static void ApplyRotation(Shape shape, ShapeOptions options)
    {
        // The rotation is truncated to whole degrees, so 45.7 becomes 45 and -10.5 becomes -10.
        options.aorn((int)shape.ejv());
    }
    /// <summary>
    /// Sets the same two flip flags as ApplyFlip, altd() into aosm and altj() into aosb, in the
    /// opposite order.
    /// </summary>
    private static void Apply(Shape shape, ShapeOptions options)
    {
        options.aosm(shape.ekh().aubl().altd());
        options.aosb(shape.ekh().aubl().altj());
    }
    /// <summary>
    /// Applies the picture's six line values from ejf(), using the same accessors and Map overloads
    /// as the spr2482 and spr5913 overloads.
    /// </summary>
    private static void Apply(spr2577 picture, ShapeOptions options)
    {
        options.aosh().aihk(ShapeExportHelper.Map(picture.ejf().aatu()));
        options.aosh().aihk(ShapeExportHelper.Map(picture.ejf().aatw()));
        options.aosh().aihn(ShapeExportHelper.Map(picture.ejf().aatv()));
        options.aosh().aihn(ShapeExportHelper.Map(picture.ejf().aatj()));
        options.aosh().aihn(ShapeExportHelper.Map(picture.ejf().aatr()));
        options.aosh().aihk(ShapeExportHelper.Map(picture.ejf().aatx()));
    }
}
