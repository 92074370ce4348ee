using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting.EMF;
using Spire.License;
using System.Runtime.CompilerServices;

/// <summary>
/// 图片转化器
/// </summary>
internal partial class SheetExporter : IDisposable
{
    private SheetRenderer context;
    private ItemCollection2 factory;
    private ChartSeries pageBitmap;
    private ChartArea pageGraphic;
    private ConverterSetting converterSetting;
    private Workbook3 book;
    private bool includeHidden;
    private bool hasCustomPalette = true;
    internal bool licenseChecked;
    private InternalLicense license;
    private bool isDisposed;

    /// <summary>
    /// SheetExporter构造函数
    /// </summary>
    /// <param name="ca">图片配置</param>
    internal SheetExporter(ConverterSetting ca)
    {
        this.converterSetting = ca;
        if (this.converterSetting == null)
        {
            this.converterSetting = new ConverterSetting();
        }
    }

    private bool IsSupported(SheetRenderer book)
    {
        if (book.get_PageSetup().GetWidth() == 0
            || book.get_PageSetup().GetHeight() == 0)
        {
            return false;
        }
        switch (book.get_ShapeKind())
        {
            case FormatCode.Chart:
            case FormatCode.Picture:
            case FormatCode.OleObject:
            case FormatCode.FormControl:
                return false;
        }
        return true;
    }

    private RenderContext CreateRenderContext(SheetRenderer book, Stream io, ImageFormat pic_type)
    {
        BuildRenderTarget(book);
        int a = EmfRenderer.ImageMode;
        return EmfRenderer.Create(a, this.factory.GetPageSize().Width,
            this.factory.GetPageSize().Height,
            pic_type, this.converterSetting, io, factory);
    }

    #region 文件类型

    /// <summary>
    /// 根据文件格式类型保存图片
    /// </summary>
    /// <param name="SaveFilePath">保存文件的路径和名称</param>
    /// <param name="book">工作薄</param>
    internal void SaveByExtension(String SaveFilePath, SheetRenderer book)
    {
        if (!IsSupported(book)) return;
        ImageFormat pic = ImageFormat.Bmp;
        pic = ImageFormatResolver.Resolve(Path.GetExtension(SaveFilePath), pic);
        SaveImageToFile(SaveFilePath, pic, book);
    }

    #endregion

    internal void SetLicense(InternalLicense license)
    {
        this.license = license;
    }

    internal Bitmap RenderBitmap(SheetRenderer book)
    {
        if (!IsSupported(book)) return null;
        ImageFormat pic = ImageFormat.Bmp;
        RenderContext bms = CreateRenderContext(book, null, pic);
        // 生成图片
        if (bms == null) return null;
        Bitmap bmp = bms.GetBitmap();
        Graphics graph = Graphics.FromImage(bmp);
        if (!IsLicenseValid())
        {
            DrawWatermark(graph);
        }
        return bmp;
    }

    private bool IsLicenseValid()
    {
        LicenseType type = default(LicenseType);
        if (license != null && LicenseValidator.Validate(license))
        {
            type = LicenseType.Registered;
        }
        else
        {
            System.ComponentModel.License validLicense = null;
            System.ComponentModel.LicenseManager.IsValid(typeof(Workbook), this, out validLicense);
            type = LicenseValidator.Validate(validLicense);
        }
        if (license != null && license.ProductName == "MellaRio")
        {
            return true;
        }
        return type == LicenseType.Registered;
    }

    #region 水印
    /// <summary>
    /// 添加水印
    /// </summary>
    /// <param name="g"></param>
    internal static void DrawWatermark(Graphics g)
    {
        //水印文本输出
        Font font = new Font("微软雅黑", 10);
        string[] strWaterMark = { "未授权" + AddressValidator.GetSuffix() };
        SizeF[] sizef = new SizeF[strWaterMark.Length];
        PointF PosPonit = new PointF(0f, 0f);
        float height = 0.0f;
        for (int i = 0; i < strWaterMark.Length; i++)
        {
            sizef[i] = g.MeasureString(strWaterMark[i].ToString(), font);
            height += sizef[i].Height;
        }
        PosPonit.Y = 20.0f;  //起始位置
        PosPonit.X = 10.0f;
        for (int j = 0; j < strWaterMark.Length; j++)
        {
            Brush bBigPen = new SolidBrush(Color.FromArgb(153, 255, 0, 0));
            g.DrawString(strWaterMark[j].ToString(), font, bBigPen, new RectangleF(PosPonit, sizef[j]));
            PosPonit.Y += sizef[j].Height;
        }
    }
    #endregion

    internal void SaveImageToFile(String SaveFilePath, ImageFormat pic_type, SheetRenderer book)
    {
        if (!IsSupported(book)) return;

        using (FileStream io = new FileStream(SaveFilePath, FileMode.Create))
        {
            RenderContext src = CreateRenderContext(book, io, pic_type);
            if (src != null)
            {
                src.Save();
            }
        }
    }

    internal void SaveAsJpeg(String SaveFilePath, long Percent, SheetRenderer book)
    {
        if (!IsSupported(book)) return;

        ImageFormat pic = ImageFormat.Jpeg;
        converterSetting.JPEGQuality = (int)Percent;
        SaveImageToFile(SaveFilePath, pic, book);
    }

    internal void WriteJpeg(Stream io, long Percent, SheetRenderer book)
    {
        if (!IsSupported(book))
        {
            return;
        }
        ImageFormat pic = ImageFormat.Jpeg;
        converterSetting.JPEGQuality = (int)Percent;
        WriteImage(io, pic, book);
    }

    internal void WriteImage(Stream io, ImageFormat pic_type, SheetRenderer book)
    {
        WriteImageOptions(io, pic_type, book, false);
    }

    internal void WriteImageOptions(Stream io, ImageFormat pic_type, SheetRenderer book, bool testMode)
    {
        if (!IsSupported(book)) return;
        RenderContext bms = CreateRenderContext(book, io, pic_type);
        if (bms == null) return;
        if (testMode && bms is EmfRenderTarget)
        {
            (bms as EmfRenderTarget).Export(!IsLicenseValid());
        }
        else
        {
            bms.Save();
        }
    }

    internal ImageBytes RenderImageData(SheetRenderer book)
    {
        if (!IsSupported(book)) return null;
        ItemCollection2 imageBase = BuildRenderTarget(book);
        EmfImageExporter bmp = (EmfImageExporter)EmfRenderer.Create(EmfRenderer.DataMode, factory.GetPageSize().Width,
            factory.GetPageSize().Height,
            ImageFormat.Bmp, null, null, imageBase);

        return bmp.GetRenderTarget();
    }

    internal static ItemCollection2 CreateRenderTarget(SheetRenderer book)
    {
        ItemCollection2 result = null;
        using (SheetExporter converter = new SheetExporter(null))
        {
            ItemCollection2 bmsp = null;
            try
            {
                if (book.get_FormulaContext().GetWorkbook().HasCustomPalette())
                {
                    bmsp = converter.ExportPageGraphic(book);
                }
                else
                {
                    bmsp = converter.ExportPageImage(book);
                }
                result = bmsp;
            }
            finally
            {
                if (bmsp != null && bmsp.GetSurface() != null)
                {
                    bmsp.GetSurface().Release();
                }
            }
        }

        return result;
    }

    internal ChartSeries ExportPageImage(SheetRenderer book)
    {
        System.Drawing.Imaging.ImageFormat pic = System.Drawing.Imaging.ImageFormat.Bmp;
        if (!IsSupported(book)) return null;
        CreateRenderContext(book, null, pic);
        pageBitmap.Finish();
        return pageBitmap;
    }

    internal ChartArea ExportPageGraphic(SheetRenderer book)
    {
        System.Drawing.Imaging.ImageFormat pic = System.Drawing.Imaging.ImageFormat.Bmp;
        if (!IsSupported(book)) return null;
        CreateRenderContext(book, null, pic);
        pageGraphic.Finish();
        return pageGraphic;
    }

    private ItemCollection2 BuildRenderTarget(SheetRenderer book)
    {
        Color LastColor = Color.Empty;
        Font LastFont = null;
        this.book = book.get_FormulaContext().GetWorkbook();
        if (licenseChecked)
        {
            hasCustomPalette = book.get_RecordWriter() == PageLayout.Graphic;
        }
        else
        {
            hasCustomPalette = this.book.HasCustomPalette();
        }

        context = book;
        includeHidden = book.get_PageName() != null && book.get_PageName().Length > 0;
        if (includeHidden && book.get_CellCollection().Count == 0)
        {
            book.ParseReference();
        }
        //默认字体
        LastFont = null;
        LastColor = Color.Empty;
        LastFont = BuildFont(book.get_Selection().GetFontRecord());
        if (!book.get_Selection().GetFontRecord().ColorSource.IsAutomatic()
            && !book.get_Selection().GetFontRecord().GetColor().IsEmpty)
        {
            if (book.get_Selection().GetFontRecord().GetColor().A != 0)
            {
                LastColor = book.get_Selection().GetFontRecord().GetColor();
            }
            else
            {
                Color argCol = book.get_Selection().GetFontRecord().GetColor();
                LastColor = Color.FromArgb(argCol.ToArgb() | unchecked((int)0xff000000));
            }
        }
        if (hasCustomPalette)
        {
            pageGraphic = new ChartArea(LastFont, LastColor);
            this.factory = pageGraphic;
        }
        else
        {
            pageBitmap = new ChartSeries(LastFont, LastColor);
            this.factory = pageBitmap;
        }
        factory.SetTitle(AddressValidator.GetSuffix());
        factory.SetDefaultWidth(context.get_Settings().GetOwner().GetParent().GetWorkbook().GetDocumentInfo().GetDefaultWidth());
        ApplyDocumentSettings();
        PrepareCells();
        WriteSections();
        if (hasCustomPalette)
        {
            WriteEntries(book, pageGraphic);
        }
        else
        {
            WriteEntryBounds(book, pageBitmap);
        }
        FinishTarget();

        return factory;
    }

    private void ApplyDocumentSettings()
    {
        factory.SetTitle(this.context.get_FormulaContext().GetWorkbook().GetDocumentInfo().GetTitle());
        factory.SetIndex(context.get_Index());
        if (factory.GetIndex() == -1)
        {
            factory.SetIndex(2);
        }
        this.WritePalette(context.get_FormulaContext().GetWorkbook());
        factory.SetTitle(ValueConverter2.ToText(context.get_ShapeKind()));
        this.factory.SetShowHeaders(context.get_ShowHeaders());
        //单元格样式
        this.WriteHeader();
        this.WriteFields();
        this.WriteContent();
        this.WriteSheetProperties();

        if (hasCustomPalette)
        {
            if (this.context.PeekTableStyle() != null)
            {
                if (!this.context.get_TableStyle().IsBuiltIn()
                    || (this.context.get_TableStyle().GetName() != null && this.context.get_TableStyle().GetName() != ""))
                {
                    this.WriteCellStyle(this.context.get_TableStyle(), this.factory.GetCellStyle(), true);
                }
            }
        }
        else if (this.context.PeekTableStyle() != null)
        {
            if (this.context.get_TableStyle().GetName() != null)
            {
                if (this.context.get_TableStyle().GetName() != "")
                {
                    this.WriteCellStyle(this.context.get_TableStyle(), this.factory.GetCellStyle(), true);
                }
            }
            else if (this.context.get_TableStyle().IsCustom()
                && this.context.get_CellCollection().Count == 1
                && this.context.get_CellCollection().GetItem(0).GetValue() != null)
            {
                string styleText = this.ReadCellText(this.context.get_CellCollection().GetItem(0));
                if (styleText != null)
                {
                    this.factory.GetCellStyle().SetText(styleText);
                    this.WriteCellStyle(this.context.get_TableStyle(), this.factory.GetCellStyle(), true);
                }
            }
        }
        else if (this.context.get_CellCollection().Count == 1 && this.context.get_CellCollection().GetItem(0).GetValue() != null)
        {
            string cellText = this.ReadCellText(this.context.get_CellCollection().GetItem(0));
            if (cellText != null)
            {
                this.factory.GetCellStyle().SetText(cellText);
            }
        }

        if (!FlagChecker.IsEnabled(this.context.get_ShapeKind()))
        {
            return;
        }
        this.factory.SetDefaultWidth(this.context.get_DefaultWidth());
        this.factory.SetShapeTop(this.context.get_ShapeTop());
        this.factory.SetElevation(context.get_Elevation());
        this.factory.SetRotation(this.context.get_RotationValue());
        this.factory.SetBorderVisible(context.get_IsBorderVisible());
        this.factory.SetAutoScale(context.get_IsAutoScale());
        this.factory.SetScale(context.get_Scale());
        this.factory.SetZoom(((int)context.get_Zoom()));

        if (this.context.PeekRichText() != null)
        {
            this.WriteRecords(this.context.get_RichText(), this.factory.GetRichTextTarget());
        }
        if (this.context.PeekHeaderFooter() != null)
        {
            this.WriteNode(this.context.get_HeaderFooter(), this.factory.GetHeaderTarget());
        }
        if (this.context.PeekHeaderFooterAlt() != null)
        {
            this.WriteNode(this.context.EnsureHeaderFooter(), this.factory.GetFooterTarget());
        }
        else if (this.context.PeekHeaderFooter() != null)
        {
            this.WriteNode(this.context.get_HeaderFooter(), this.factory.GetFooterTarget());
        }
        if (this.context.PeekPrintOptions() != null)
        {
            this.WriteNode(this.context.EnsurePrintOptions(), this.factory.GetPrintTarget());
        }
        else if (this.context.PeekHeaderFooter() != null)
        {
            this.WriteNode(this.context.get_HeaderFooter(), this.factory.GetPrintTarget());
        }
    }
}
