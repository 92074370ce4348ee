/*
 * Writes a chart's sheet-level records to a RecordWriter. It always writes a primary axis group,
 * then a secondary one when TryWriteSelection agrees; each group holds its axes, label cells and
 * one group per series assigned to it. WriteSheetRecords is the entry point, and records land in
 * the stream in the order the methods are called. Nested content is wrapped by writing 4147 before
 * it and 4148 after it, and on every normal return each method has closed the pairs it opened. The
 * hasSharedFormula and hasMarker flags carry state between methods: an opener written by
 * WriteSeriesChart or WriteGapOverlap appears once per block and is closed later by the method
 * that owns that block.
 */
using System;

internal class SheetRecordWriter
{
  private RecordWriter writer;
  private WorkbookContext2 context;
  /// <summary>
  /// Source of the axes, the pok series list and the legend data; WriteAxisHeader also changes its
  /// state by clearing flags and handing ppz a null table.
  /// </summary>
  private WorkbookContext4 chart;
  /// <summary>
  /// Set from context.rcn() in the constructor and passed to most record constructors;
  /// WriteCustomLabels instead uses ExcelVersion2.Version5 explicitly.
  /// </summary>
  private ExcelVersion2 version;
  private spr37 font;
  /// <summary>
  /// True while an aepp(0, ...) opener from WriteSeriesChart or WriteGapOverlap is open in the
  /// current axis group. Both writers check it first, so a group writes that opener at most once.
  /// WritePrimaryAxes and WriteSecondaryAxes end it with acfj(0,0,0,0) and reset the flag.
  /// </summary>
  internal bool hasSharedFormula;
  /// <summary>
  /// True while an aepp(4, ...) opener is open inside the current axis block; WriteCellValue and
  /// WriteIndexedSeries end it with acfj(4,0,0,0) and reset it.
  /// </summary>
  private bool hasMarker;

  internal SheetRecordWriter(WorkbookContext2 context, int versionNumber, WorkbookContext4 chart, spr37 font, RecordWriter writer)
  {
    version = context.rcn();
    this.chart = chart;
    this.font = font;
    this.writer = writer;
    this.context = context;
  }

  /// <summary>
  /// WriteAxesUsed has already recorded whether a secondary group follows, using its own
  /// TryWriteSelection call. Both calls must agree, or that header will not match the groups
  /// actually written.
  /// </summary>
  internal void WriteSheetRecords()
  {
    WritePrimaryAxes();
    if (TryWriteSelection())
    {
      WriteSecondaryAxes();
    }
  }

  /// <summary>
  /// Writes the string record first, then passes its spn() result as force to the second overload.
  /// A true spn() therefore forces the follow-up records even when text.mua() is false. Null text
  /// writes nothing.
  /// </summary>
  private void WriteText(FillRenderer text)
  {
    if (text == null)
    {
      return;
    }
    spr7816 sSTRING = new spr7816(version, context.rco());

    sSTRING.spl(text);
    sSTRING.__n5feceb66ffc86f38d952786c(this.writer);

    this.WriteText(text, sSTRING.spn());
  }

  /// <summary>
  /// Writes an spr10222 from text.muj() when mua() or force is true. The StyleFlags come only from
  /// the spr7341.L path; if they are null, nothing follows the spr10222. Otherwise an spr7919 is
  /// written inside its own 4147/4148 pair.
  /// </summary>
  private void WriteText(FillRenderer text, bool force)
  {
    if (text == null)
    {
      return;
    }
    if (!text.mua() && !force)
    {
      return;
    }
    spr10222 tXO = new spr10222();
    tXO.zde(text.muj());
    tXO.__n5feceb66ffc86f38d952786c(this.writer);

    StyleFlags bytea = null;
    if (text.muj().ayci() == spr7341.L)
    {
      bytea = text.muj().aycl().adqo();
    }
    if (bytea == null)
      return;

    this.writer.zeg(4147);
    spr7919 sFRAME = new spr7919(bytea);
    sFRAME.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4148);
  }

  /// <summary>
  /// Writes axis header 0, then inside one pair: the plot-area spr5270, up to three axis blocks,
  /// their label cells, an optional plot-area block, and one series group for each series that
  /// aiar() does not flag. The kind that picks the axis forms comes from pok.kon(false) when pok is
  /// non-empty, otherwise from chart.pra().
  /// </summary>
  private void WritePrimaryAxes()
  {
    spr5270 sERTEXT;
    CellKind nCategoryType;
    spr9244 aTTACHEDLABEL;
    this.WriteAxesUsed();
    this.WriteAxisHeader(0);
    this.writer.zeg(4147);
    sERTEXT = new spr5270(false);
    sERTEXT.acfl((BorderRenderer)this.chart.prh());
    sERTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    nCategoryType = this.chart.pra();
    if (this.chart.pok.Count != 0)
    {
      nCategoryType = this.chart.pok.kon(false).aian();
    }
    // Axis blocks exist only for kinds ajsu accepts. ajtc picks the indexed form for axis 0; axis
    // 1 uses the indexed form with index 1 in either case.
    if (FeatureChecks.ajsu(nCategoryType))
    {
      if (FeatureChecks.ajtc(nCategoryType))
      {
        this.WriteIndexedSeries(this.chart.prj(), (byte)0, nCategoryType, false);
      }
      else
      {
        this.WriteCellValue(this.chart.prj(), nCategoryType, false);
      }
      this.WriteIndexedSeries(this.chart.prk(), (byte)1, nCategoryType, false);
      if (FeatureChecks.ajsw(nCategoryType))
      {
        this.WriteDualSeries(this.chart.pro(), nCategoryType);
      }
    }
    this.WriteLabelCell(this.chart.prj());
    this.WriteLabelCell(this.chart.prk());
    if (FeatureChecks.ajsw(nCategoryType) && this.chart.pro() != null && this.chart.pro().rzd() != null)
    {
      this.WriteLabelCell(this.chart.prn());
    }
    // The plot area gets a 4149-prefixed area block when its pmd() style is not Style1 or its
    // pmb() reports aohr(); false is passed through to qbb.
    if (this.chart.prh().pmd().muh() != BorderStyle3.Style1 || this.chart.prh().pmb().aohr())
    {
      this.writer.zeg(4149);
      this.WriteFormulaResult((BorderRenderer)this.chart.prh(), false);
    }

    // aiar() series are skipped here and written by WriteSecondaryAxes. The legend is requested
    // only at index 0, and only if series 0 is primary, so the pass that owns series 0 is the one
    // that may write it.
    for (int i = 0; i < this.chart.pok.Count; i++)
    {
      if (this.chart.pok.kon(i).aiar())
      {
        continue;
      }
      AttributeName ser = this.chart.pok.kon(i);
      this.WriteSeriesGroup(ser, i == 0 && !this.IsFirstSeriesSecondary());
    }
    // Closes any aepp(0, ...) opener left from this group so the secondary group starts without
    // one.
    if (this.hasSharedFormula == true)
    {
      aTTACHEDLABEL = new spr9244();
      aTTACHEDLABEL.acfj(0, 0, 0, 0);
      aTTACHEDLABEL.__n5feceb66ffc86f38d952786c(this.writer);
      this.hasSharedFormula = false;
    }
    this.writer.zeg(4148);
  }

  /// <summary>
  /// Mirrors WritePrimaryAxes for axis header 1, with differences: no axes-used header, an spr5270
  /// without acfl data, no third axis, no plot-area block, and only aiar() series. The kind comes
  /// from pok.kon(true) when that returns a series, else from chart.pra().
  /// </summary>
  private void WriteSecondaryAxes()
  {
    spr5270 sERTEXT;
    CellKind nCategoryType;
    AttributeName ser;
    spr9244 aTTACHEDLABEL;
    this.WriteAxisHeader(1);
    this.writer.zeg(4147);
    sERTEXT = new spr5270(false);
    sERTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    nCategoryType = this.chart.pra();
    ser = this.chart.pok.kon(true);
    if (ser != null)
    {
      nCategoryType = ser.aian();
    }
    if (FeatureChecks.ajsu(nCategoryType))
    {
      if (FeatureChecks.ajtc(nCategoryType))
      {
        this.WriteIndexedSeries(this.chart.prm(), (byte)0, nCategoryType, true);
      }
      else
      {
        this.WriteCellValue(this.chart.prm(), nCategoryType, true);
      }
      this.WriteIndexedSeries(this.chart.prl(), (byte)1, nCategoryType, true);
    }
    this.WriteLabelCell(this.chart.prm());
    this.WriteLabelCell(this.chart.prl());

    for (int index = 0; index < this.chart.pok.Count; index++)
    {
      if (!this.chart.pok.kon(index).aiar())
      {
        continue;
      }
      AttributeName series = this.chart.pok.kon(index);
      // Requests the legend only when series 0 is itself secondary. Together with the primary
      // loop, this writes the legend at most once.
      this.WriteSeriesGroup(series, index == 0 && this.IsFirstSeriesSecondary());
    }

    if (this.hasSharedFormula == true)
    {
      aTTACHEDLABEL = new spr9244();
      aTTACHEDLABEL.acfj(0, 0, 0, 0);
      aTTACHEDLABEL.__n5feceb66ffc86f38d952786c(this.writer);
      this.hasSharedFormula = false;
    }
    this.writer.zeg(4148);
  }

  /// <summary>
  /// Writes a value-form axis block with index 0. WriteNumberFormat may leave an aepp(4, ...)
  /// opener through WriteGapOverlap, and this method closes it before its own pair ends.
  /// </summary>
  internal void WriteCellValue(FrameDescriptor axis, CellKind kind, bool isSecondary)
  {
    spr9966 sERIESINDEX;

    sERIESINDEX = new spr9966(0);
    sERIESINDEX.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);
    this.WriteSeriesLink(0, axis, kind);
    spr7825 dATAPOINT = new spr7825(axis);
    dATAPOINT.__n5feceb66ffc86f38d952786c(this.writer);
    dATAPOINT = null;

    this.WriteTabColor(axis);
    this.WriteNumberFormat(axis, kind);
    this.WriteSeriesFont(axis);
    this.WriteRowProperties(axis);
    this.WriteHeaderFooter(axis);
    this.WriteSizeReference(axis);

    // Secondary calls pass true and skip the rich text.
    if (isSecondary == false)
    {
      this.WriteRichText(kind);
    }

    // Each rvs entry must be a byte[], because the cast throws otherwise, and each becomes its own
    // spr5710; three entries give three records. A non-null empty rvs writes none. A null rvs
    // yields one spr5710 derived from the axis.
    if (axis.rvs != null)
    {
      for (int _point = 0; _point < axis.rvs.Count; _point++)
      {
        spr5710 aREA;

        aREA = new spr5710();
        aREA.nfm((byte[])axis.rvs[_point]);
        aREA.__n5feceb66ffc86f38d952786c(this.writer);
      }
    }
    else
    {
      spr5710 aREA = new spr5710();
      aREA.nfn(axis);
      aREA.__n5feceb66ffc86f38d952786c(this.writer);
    }
    // Closes the marker opened during this block so the next axis block starts with none open.
    if (this.hasMarker == true)
    {
      spr9244 aTTACHEDLABEL = new spr9244();
      aTTACHEDLABEL.acfj(4, 0, 0, 0);
      aTTACHEDLABEL.__n5feceb66ffc86f38d952786c(this.writer);
      this.hasMarker = false;
    }
    this.writer.zeg(4148);
  }

  /// <summary>
  /// Writes an indexed axis block, spr9966(index) followed by a pair. Inside, WriteSeriesChart may
  /// open both the shared and the marker record. Only the marker is closed here; the shared record
  /// stays open until the axis group ends.
  /// </summary>
  private void WriteIndexedSeries(FrameDescriptor axis, byte index, CellKind kind, bool isSecondary)
  {
    spr9966 sERIESINDEX;
    sERIESINDEX = new spr9966(index);
    sERIESINDEX.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);

    spr6366 dATAFORMAT;
    spr9244 sTARTBLOCK;
    dATAFORMAT = new spr6366();
    dATAFORMAT.akgh(axis);
    dATAFORMAT.__n5feceb66ffc86f38d952786c(this.writer);

    this.WriteSeriesChart(axis);
    this.WriteTabColor(axis);
    this.WriteFormatting(axis, kind);
    this.WriteSeriesFont(axis);
    this.WriteRowProperties(axis);
    this.WriteHeaderFooter(axis);
    this.WriteSizeReference(axis);

    // Drawing objects are written only for primary axes whose kind ajss accepts.
    if (isSecondary == false && FeatureChecks.ajss(kind))
    {
      this.WriteDrawingObjects();
    }
    if (this.hasMarker == true)
    {
      sTARTBLOCK = new spr9244();
      sTARTBLOCK.acfj(4, 0, 0, 0);
      sTARTBLOCK.__n5feceb66ffc86f38d952786c(this.writer);
      this.hasMarker = false;
    }
    this.writer.zeg(4148);
  }

  /// <summary>
  /// Writes the third axis with index 2. A null axis still produces the spr7803, just without ayhw
  /// data, and the helpers after it return early.
  /// </summary>
  private void WriteDualSeries(FrameDescriptor axis, CellKind kind)
  {
    spr9966 sERIESINDEX;
    spr7803 sERIESLABEL;
    sERIESINDEX = new spr9966(2);
    sERIESINDEX.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);
    this.WriteSeriesLink(2, axis, kind);
    this.WriteTabColor(axis);
    sERIESLABEL = new spr7803(version);
    if (axis != null)
    {
      sERIESLABEL.ayhw(axis);
    }
    sERIESLABEL.__n5feceb66ffc86f38d952786c(this.writer);
    this.WriteSeriesFont(axis);
    this.WriteRowProperties(axis);
    this.WriteHeaderFooter(axis);
    this.WriteSizeReference(axis);
    this.writer.zeg(4148);
  }

  /// <summary>
  /// With a null axis, the index-3 link carries only the kind-dependent part.
  /// </summary>
  private void WriteTrendSeries(CellKind kind)
  {
    spr9966 sERIESINDEX;
    sERIESINDEX = new spr9966(3);
    sERIESINDEX.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);
    this.WriteSeriesLink(3, null, kind);
    this.writer.zeg(4148);
  }

  /// <summary>
  /// Writes the spr7129(3) and spr2805 text pair, plus the string and formatting, when ajss accepts
  /// kind. psi() gates the write, while the content comes from psg().
  /// </summary>
  internal void WriteRichText(CellKind kind)
  {
    if (!(FeatureChecks.ajss(kind) == true))
    {
      return;
    }
    if (this.chart.psi() == null)
    {
      return;
    }
    ShapeBuilder data = this.chart.psg();
    spr7129 dEFAULTTEXT = new spr7129(3);
    dEFAULTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    spr2805 sTRTHREE = new spr2805(context.rcn(), context.rco());
    sTRTHREE.qbb(data.mur(), false);
    sTRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
    this.WriteText((FillRenderer)data);
  }

  /// <summary>
  /// Same shape as WriteRichText, gated on ppw() and fed from pse(), but with no kind check of its
  /// own; WriteIndexedSeries applies that check before calling it.
  /// </summary>
  internal void WriteDrawingObjects()
  {
    if (this.chart.ppw() == null)
    {
      return;
    }
    spr8739 data = this.chart.pse();
    spr7129 dEFAULTTEXT = new spr7129(3);
    dEFAULTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    spr2805 sTRTHREE = new spr2805(context.rcn(), context.rco());
    sTRTHREE.qbb(data.mur(), false);
    sTRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
    this.WriteText((FillRenderer)data);
  }

  /// <summary>
  /// When rzj() is false, a spr7129(0) pair is still written, with qbc() in place of axis data.
  /// When rzj() is true, the pair needs ryl() and passes true to qbb; the other text slots pass
  /// false.
  /// </summary>
  internal void WriteRowProperties(FrameDescriptor axis)
  {
    spr7129 dEFAULTTEXT;
    spr2805 sTRTHREE;
    if (axis == null)
    {
      return;
    }
    if (axis.rzj() == false)
    {
      dEFAULTTEXT = new spr7129(0);
      dEFAULTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      sTRTHREE = new spr2805(version, context.rco());
      sTRTHREE.qbc();
      sTRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
      return;
    }
    if (axis.ryl() == null)
    {
      return;
    }
    dEFAULTTEXT = new spr7129(0);
    dEFAULTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    sTRTHREE = new spr2805(version, context.rco());
    sTRTHREE.qbb(axis.ryk(), true);
    sTRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// style takes precedence over index, and if style is null and index is -1 nothing is written.
  /// Without runs a single spr6487 follows. With runs, ldq either returns a replacement index,
  /// which is written alone, or returns -1, in which case the base index is written followed by the
  /// spr297 record itself.
  /// </summary>
  private void WriteFontIndex(CellStyle style, int index, int length, System.Collections.ArrayList runs)
  {
    spr297 lEGENDEXCEPTIONS;
    int extraInd;
    if (style == null && index == -1)
    {
      return;
    }
    if (style != null)
    {
      index = style.GetIndex();
    }
    if (runs == null)
    {
      spr6487 fontIndex = new spr6487(index);
      fontIndex.__n5feceb66ffc86f38d952786c(this.writer);
      return;
    }

    lEGENDEXCEPTIONS = new spr297();
    extraInd = lEGENDEXCEPTIONS.ldq(length, index, runs);
    if (extraInd != -1)
    {
      spr6487 extraIndex = new spr6487(extraInd);
      extraIndex.__n5feceb66ffc86f38d952786c(this.writer);
      return;
    }

    spr6487 baseIndex = new spr6487(index);
    baseIndex.__n5feceb66ffc86f38d952786c(this.writer);
    lEGENDEXCEPTIONS.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// Writes a label cell when rzd() exists and either has a non-empty title or abfx() set. axis
  /// must be non-null because rzd() is read unchecked. The title length is used as the run length
  /// passed to WriteFontIndex, and it is 0 when there is no title.
  /// </summary>
  internal void WriteLabelCell(FrameDescriptor axis)
  {
    ImageMetadata metadata;
    bool hasTitle;
    ImageHeaderWriter header;
    spr5270 position;
    spr550 gap;
    belsarel76 title;
    spr6357 axisType;

    metadata = axis.rzd();
    if (metadata == null)
    {
      return;
    }
    hasTitle = metadata.abfu() != null ? metadata.abfu() != "" : false;
    if (!hasTitle && !metadata.abfx())
    {
      return;
    }

    header = new ImageHeaderWriter(version);
    header.WriteBoundsFields(metadata);
    header.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);

    // The position record is skipped only when both values are zero; pmt 0 with pmv 5 still writes
    // it.
    if (metadata.pmt() != 0 || metadata.pmv() != 0)
    {
      position = new spr5270(false);
      position.acfl(metadata);
      position.__n5feceb66ffc86f38d952786c(this.writer);
    }

    this.WriteFontIndex(metadata.pmf(), metadata.pmg(), hasTitle ? metadata.abfu().Length : 0, metadata.abfs());
    gap = new spr550();
    gap.aimx();
    gap.__n5feceb66ffc86f38d952786c(this.writer);

    if (hasTitle)
    {
      title = new belsarel76(version, metadata.abfu());
      title.__n5feceb66ffc86f38d952786c(this.writer);
    }
    if (metadata.abga())
    {
      // Passes true to qbb, unlike the plot-area block.
      this.WriteFormulaResult((BorderRenderer)metadata, true);
    }

    axisType = new spr6357();
    // Flag0, Flag1 and Flag2 map to 3, 2 and 7. For any other value avln is not called, but the
    // spr6357 is still written.
    switch (axis.rxo())
    {
      case ElementFlags.Flag0:
        axisType.avln((byte)3);
        break;
      case ElementFlags.Flag1:
        axisType.avln((byte)2);
        break;
      case ElementFlags.Flag2:
        axisType.avln((byte)7);
        break;
    }
    axisType.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4148);
  }

  /// <summary>
  /// Kinds 69–72 first give the link the version and index; a non-null axis then adds its own data.
  /// A null axis with any other kind writes a bare spr3044.
  /// </summary>
  private void WriteSeriesLink(int index, FrameDescriptor axis, CellKind kind)
  {
    spr3044 link = new spr3044();
    switch (kind)
    {
      case CellKind.Kind69:
      case CellKind.Kind70:
      case CellKind.Kind71:
      case CellKind.Kind72:
        link.nfp(version, index);
        break;
    }
    if (axis != null)
    {
      link.nfp(axis);
    }
    link.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// Returns false for fewer than two prc() entries and true when pok.koo() holds. Otherwise the
  /// answer depends on prl().rzj(), and when it is true prc().ahyn(0) is marked with arje(true)
  /// first. That mark is applied on every call that reaches it.
  /// </summary>
  internal bool TryWriteSelection()
  {
    if (this.chart.prc().Count <= 1)
    {
      return false;
    }
    if (this.chart.pok.koo())
    {
      return true;
    }
    if (!this.chart.prl().rzj())
    {
      return false;
    }
    this.chart.prc().ahyn(0).arje(true);
    return true;
  }

  /// <summary>
  /// Writes 4166 and 2, then 2 when a secondary group follows and 1 otherwise; a chart with one
  /// prc() entry gets 1.
  /// </summary>
  private void WriteAxesUsed()
  {
    this.writer.zef(4166);
    this.writer.zef(2);
    if (this.TryWriteSelection())
    {
      this.writer.zef(2);
      return;
    }
    this.writer.zef(1);
  }

  /// <summary>
  /// Writes 4161, 18 and the group index, followed by four plot-area values. When ype() plus the
  /// fourth value is 0, several flags are cleared first and any ptf() table is written, then ppz
  /// receives a null table.
  /// </summary>
  private void WriteAxisHeader(int index)
  {
    this.writer.zef(4161);
    this.writer.zef(18);
    this.writer.zeg((short)index);
    if (this.chart.prh().ype() + this.chart.prh().__nef2d127de37b942baad06145() == 0)
    {
      this.chart.ppz(false, false);
      this.chart.prh().pml(false);
      this.chart.prh().pmn(false);
      this.chart.prh().pmp(false);
      this.chart.prh().pnd(false);
      this.chart.prh().pll(false);
      if (this.chart.ptf() != null)
      {
        // The zeg() result is captured before ptf() is written at its auzi value and handed back
        // afterwards, so the four values below resume from the captured point.
        long position = this.writer.zeg();
        this.writer.zeg(this.chart.ptf().auzi);
        this.chart.ptf().auzj(this.chart);
        this.chart.ptf().__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.zeg(position);
        spr4110 noTable = null;
        this.chart.ppz(noTable);
      }
    }
    this.writer.zeg(this.chart.prh().ypb());
    this.writer.zeg(this.chart.prh().ypc());
    this.writer.zeg(this.chart.prh().ype());
    this.writer.zeg(this.chart.prh().__nef2d127de37b942baad06145());
  }

  /// <summary>
  /// A null axis, a null rzk() or a false rzl().aohr() each write nothing.
  /// </summary>
  internal void WriteHeaderFooter(FrameDescriptor axis)
  {
    spr7129 dEFAULTTEXT;
    spr2805 sTRTHREE;
    if (axis == null)
    {
      return;
    }
    if (axis.rzk() == null)
    {
      return;
    }
    if (!axis.rzl().aohr())
    {
      return;
    }
    dEFAULTTEXT = new spr7129(1);
    dEFAULTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    sTRTHREE = new spr2805(version, context.rco());
    sTRTHREE.qbb(axis.rzl(), false);
    sTRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// Same gating as WriteHeaderFooter, using rzm() and rzn() and the spr7129(2) slot.
  /// </summary>
  internal void WriteSizeReference(FrameDescriptor axis)
  {
    spr7129 dEFAULTTEXT;
    spr2805 sTRTHREE;
    if (axis == null)
    {
      return;
    }
    if (axis.rzm() == null)
    {
      return;
    }
    if (!axis.rzn().aohr())
    {
      return;
    }
    dEFAULTTEXT = new spr7129(2);
    dEFAULTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    sTRTHREE = new spr2805(version, context.rco());
    sTRTHREE.qbb(axis.rzn(), false);
    sTRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// Returns at once when rzb() is 0. Openers are written only if not already open, so axes in one
  /// group share a single shared opener; its third aepp argument is 0 when rzo() is true and 1
  /// otherwise. With rxv() parameters, a run of spr2133 records follows, bracketed by zdb(16) and
  /// vxu(16).
  /// </summary>
  internal void WriteSeriesChart(FrameDescriptor axis)
  {
    spr8290 sERIESCHART;
    spr4916 pIE;
    FrameParameters parameters;
    spr6830 sHEETLINKEDFMT;
    spr2133 sTARTTEXT;
    spr8621 aTTACHEDLINEFMT;

    if (axis.rzb() == 0)
    {
      return;
    }
    if (this.hasSharedFormula != true)
    {
      sERIESCHART = new spr8290();
      sERIESCHART.aepp(0, 0, axis.rzo() ? 0 : 1, 0);
      sERIESCHART.__n5feceb66ffc86f38d952786c(this.writer);
      this.hasSharedFormula = true;
    }
    if (this.hasMarker != true)
    {
      sERIESCHART = new spr8290();
      sERIESCHART.aepp(4, 0, 0, 0);
      sERIESCHART.__n5feceb66ffc86f38d952786c(this.writer);
      this.hasMarker = true;
    }

    pIE = new spr4916();
    pIE.ayhx(axis.rzc(), axis.rzb());
    pIE.__n5feceb66ffc86f38d952786c(this.writer);

    parameters = axis.rxv();
    if (parameters == null)
    {
      return;
    }

    sHEETLINKEDFMT = new spr6830();
    sHEETLINKEDFMT.zdb(16);
    sHEETLINKEDFMT.__n5feceb66ffc86f38d952786c(this.writer);

    // One spr2133 instance is reused: each aimd, aime or aimf call loads content, and the write
    // right after it emits that content. A load must be written before the next load replaces it.
    sTARTTEXT = new spr2133();
    sTARTTEXT.aimd(axis, parameters, context.rcn());
    sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    sTARTTEXT.aime();
    sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    sTARTTEXT.aimd(parameters);
    sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);

    // This overload reports whether it produced content, and its record is written only when it
    // did.
    if (sTARTTEXT.aimd(parameters.pmf(), parameters.pmg()))
    {
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    }
    sTARTTEXT.aimd(parameters.amlh);
    sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);

    if (parameters.amlq() != null && parameters.amlq().Length != 0)
    {
      sTARTTEXT.aimd(context.rcn(), parameters.amlq());
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    }

    // The aimd overload that takes the writer is not followed by a separate write call.
    if (!parameters.pnc() && parameters.amlk())
    {
      sTARTTEXT.aimd(parameters.pmo(), (BorderRenderer)parameters);
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      sTARTTEXT.aime();
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      sTARTTEXT.aimd(parameters.pmb(), context.rcn(), context.rco());
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      sTARTTEXT.aimd(parameters.pmd(), context.rcn(), context.rco());
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      sTARTTEXT.aimd(parameters.pmd(), context.rco(), this.writer);
      sTARTTEXT.aimd();
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    }

    sTARTTEXT.aimf();
    sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    sTARTTEXT.aimd();
    sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);

    aTTACHEDLINEFMT = new spr8621();
    aTTACHEDLINEFMT.vxu(16);
    aTTACHEDLINEFMT.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// The listed kinds write a single spr7803, with axis data only when ryr() is true. Every other
  /// kind goes through WriteGapOverlap, which always fills the spr7803 from the axis.
  /// </summary>
  internal void WriteNumberFormat(FrameDescriptor axis, CellKind kind)
  {
    spr7803 sERIESLABEL;
    switch (kind)
    {
      case CellKind.Kind12:
      case CellKind.Kind13:
      case CellKind.Kind60:
      case CellKind.Kind61:
      case CellKind.Kind62:
      case CellKind.Kind63:
      case CellKind.Kind64:
      case CellKind.Kind69:
      case CellKind.Kind70:
      case CellKind.Kind71:
      case CellKind.Kind72:
        sERIESLABEL = new spr7803(version);
        if (axis.ryr())
        {
          sERIESLABEL.ayhw(axis);
        }
        sERIESLABEL.__n5feceb66ffc86f38d952786c(this.writer);
        return;
    }
    this.WriteGapOverlap(axis);
  }

  internal void WriteFormatting(FrameDescriptor axis, CellKind kind)
  {
    spr7803 sERIESLABEL;
    if (axis.ryr())
    {
      sERIESLABEL = new spr7803(version);
      sERIESLABEL.ayhw(axis);
      sERIESLABEL.__n5feceb66ffc86f38d952786c(this.writer);
    }
  }

  /// <summary>
  /// Passes length 0 and no runs, so WriteFontIndex writes at most one spr6487.
  /// </summary>
  internal void WriteSeriesFont(FrameDescriptor axis)
  {
    if (axis == null)
    {
      return;
    }
    if (axis.ryx() == null)
    {
      return;
    }
    this.WriteFontIndex(axis.ryx().ahxw(), axis.ryx().ahxx(), 0, null);
  }

  /// <summary>
  /// overlap defaults to 100 when ryx() is missing. The record is written when overlap is not 100,
  /// or when ryy() is 1 and ryz() is false: overlap 100 with ryy 1 and ryz false writes it, while
  /// overlap 100 with ryy 2 does not. hasMarker is then left true for the caller to close.
  /// </summary>
  internal void WriteGapOverlap(FrameDescriptor axis)
  {
    spr8290 sERIESCHART;
    ElementWriter gAPOVERLAP;
    spr3952 iLINEOFFSET;
    spr7803 sERIESLABEL;
    int overlap;
    gAPOVERLAP = axis.ryx();
    // Cleared first so the flag afterwards reflects only whether this call wrote the aepp(4, ...)
    // opener.
    this.hasMarker = false;
    if (gAPOVERLAP == null)
    {
      overlap = 100;
    }
    else
    {
      overlap = gAPOVERLAP.ahxy();
    }
    if (overlap != 100 || (axis.ryy() == 1 && !axis.ryz()))
    {
      this.hasMarker = true;
      sERIESCHART = new spr8290();
      if (this.hasSharedFormula != true)
      {
        sERIESCHART.aepp(0, 0, axis.rzo() ? 0 : 1, 0);
        sERIESCHART.__n5feceb66ffc86f38d952786c(this.writer);
        this.hasSharedFormula = true;
      }
      sERIESCHART.aepp(4, 0, 0, 0);
      sERIESCHART.__n5feceb66ffc86f38d952786c(this.writer);

      iLINEOFFSET = new spr3952();
      iLINEOFFSET.ayim(overlap, axis.ryz());
      iLINEOFFSET.__n5feceb66ffc86f38d952786c(this.writer);
    }
    sERIESLABEL = new spr7803(version);
    sERIESLABEL.ayhw(axis);
    sERIESLABEL.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// A side is skipped when rzb() is 0 or rzc() is false; if both are skipped, nothing is written.
  /// The index comes from pmg() when pmf() is null, otherwise from the style's GetIndex(). Style
  /// records, bracketed by zdb(17) and vxu(17), are written only for sides whose index is not -1. A
  /// side whose pmg() returns -1 is therefore treated like a skipped one.
  /// </summary>
  internal void WriteDataValidation(FrameDescriptor first, FrameDescriptor last)
  {
    int startInd;
    int endInd;
    bool startSkipped;
    bool endSkipped;
    spr2660 fRTINF;
    spr6830 sHEETLINKEDFMT;
    spr2133 sTARTTEXT;
    spr8621 aTTACHEDLINEFMT;

    startSkipped = first.rzb() == 0 || !first.rzc();
    endSkipped = last.rzb() == 0 || !last.rzc();
    if (startSkipped && endSkipped)
    {
      return;
    }

    startInd = -1;
    endInd = -1;
    if (!startSkipped)
    {
      if (first.ryu().pmf() == null)
      {
        startInd = first.ryu().pmg();
      }
      else
      {
        startInd = first.ryu().__n4a44dc15364204a80fe80e90().GetIndex();
      }
    }
    if (!endSkipped)
    {
      if (last.ryu().pmf() == null)
      {
        endInd = last.ryu().pmg();
      }
      else
      {
        endInd = last.ryu().__n4a44dc15364204a80fe80e90().GetIndex();
      }
    }

    fRTINF = new spr2660();
    fRTINF.apbd(startInd, endInd);
    fRTINF.__n5feceb66ffc86f38d952786c(this.writer);

    sHEETLINKEDFMT = new spr6830();
    sHEETLINKEDFMT.zdb(17);
    sHEETLINKEDFMT.__n5feceb66ffc86f38d952786c(this.writer);

    sTARTTEXT = new spr2133();
    if (startInd != -1)
    {
      sTARTTEXT.aimd(first.ryu().__n4a44dc15364204a80fe80e90(), context.rcn());
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      // The style's tag must be a CellRecord3 for this cast to succeed.
      if (first.ryu().pln())
      {
        sTARTTEXT.aimd((CellRecord3)first.ryu().__n4a44dc15364204a80fe80e90().GetTag());
        sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      }
    }
    if (endInd != -1)
    {
      sTARTTEXT.aimd(last.ryu().__n4a44dc15364204a80fe80e90(), context.rcn());
      sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      if (last.ryu().pln())
      {
        sTARTTEXT.aimd((CellRecord3)last.ryu().__n4a44dc15364204a80fe80e90().GetTag());
        sTARTTEXT.__n5feceb66ffc86f38d952786c(this.writer);
      }
    }

    aTTACHEDLINEFMT = new spr8621();
    aTTACHEDLINEFMT.vxu(17);
    aTTACHEDLINEFMT.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// Writes 4174, 2 and a ushort: ahyi() when ahyg() is non-empty, else ahyb() if it is nonzero,
  /// else nothing. The cast keeps the low 16 bits, so 70000 becomes 4464.
  /// </summary>
  internal void WriteTabColor(FrameDescriptor axis)
  {
    ElementWriter datatable;
    if (axis == null)
    {
      return;
    }
    if (axis.ryx() == null)
    {
      return;
    }
    datatable = axis.ryx();
    if (datatable.ahyg() != null && datatable.ahyg() != "")
    {
      ushort showTableKey = (ushort)datatable.ahyi();
      this.writer.zef(4174);
      this.writer.zef(2);
      this.writer.zeg(showTableKey);
    }
    else if (datatable.ahyb() != 0)
    {
      this.writer.zef(4174);
      this.writer.zef(2);
      this.writer.zeg((ushort)datatable.ahyb());
    }
  }

  /// <summary>
  /// Requires a non-empty pok; both callers reach this only at loop index 0.
  /// </summary>
  private bool IsFirstSeriesSecondary()
  {
    return chart.pok.kon(0).aiar();
  }

  /// <summary>
  /// Writes an spr7201 from aiap(), with an extra gdb() when aibh() is set. A pair follows, holding
  /// the kind-specific chart record, optional chart and series records, and, for some kinds, a
  /// custom-series block. Kinds 65–68 and unlisted kinds throw FormulaParseException.
  /// </summary>
  private void WriteSeriesGroup(AttributeName series, bool writeLegend)
  {
    spr7201 fORMAT;
    CellKind kind = series.aian();
    fORMAT = new spr7201();
    fORMAT.gdb(series.aiap());
    if (series.aibh())
    {
      fORMAT.gdb();
    }
    fORMAT.__n5feceb66ffc86f38d952786c(this.writer);

    this.writer.zeg(4147);
    switch (kind)
    {
      case CellKind.Kind0: case CellKind.Kind1: case CellKind.Kind2:
      case CellKind.Kind3: case CellKind.Kind4: case CellKind.Kind5:
        {
          spr5265 lINECHART;
          lINECHART = new spr5265();
          lINECHART.aimv(kind);
          lINECHART.__n5feceb66ffc86f38d952786c(this.writer);
          this.WriteBubbleRadius();
        }
        break;
      case CellKind.Kind6: case CellKind.Kind7: case CellKind.Kind8:
      case CellKind.Kind9: case CellKind.Kind10: case CellKind.Kind11:
      case CellKind.Kind14: case CellKind.Kind15: case CellKind.Kind16:
      case CellKind.Kind17: case CellKind.Kind18: case CellKind.Kind19:
      case CellKind.Kind20:
        {
          spr2480 dAXSERIESID;
          // These kinds take the third argument from series.aibi(); kinds 21–34 and 50–56 below
          // use chart.pqr() instead.
          dAXSERIESID = new spr2480(
              version, series.aibl(), series.aibi());
          dAXSERIESID.apcb(kind, series.aibr());
          dAXSERIESID.__n5feceb66ffc86f38d952786c(this.writer);
          this.WriteBubbleRadius();
        }
        break;
      case CellKind.Kind12: case CellKind.Kind13:
        {
          spr9321 barCHART;
          barCHART = new spr9321(version, series);
          barCHART.__n5feceb66ffc86f38d952786c(this.writer);
        }
        break;
      case CellKind.Kind21: case CellKind.Kind22: case CellKind.Kind23:
      case CellKind.Kind24: case CellKind.Kind25: case CellKind.Kind26:
      case CellKind.Kind27: case CellKind.Kind28: case CellKind.Kind29:
      case CellKind.Kind30: case CellKind.Kind31: case CellKind.Kind32:
      case CellKind.Kind33: case CellKind.Kind34:
      case CellKind.Kind50: case CellKind.Kind51: case CellKind.Kind52:
      case CellKind.Kind53: case CellKind.Kind54: case CellKind.Kind55:
      case CellKind.Kind56:
        {
          spr2480 dAXSERIESID;
          dAXSERIESID = new spr2480(
               version, series.aibl(), chart.pqr());
          dAXSERIESID.apcb(kind, series.aibr());
          dAXSERIESID.__n5feceb66ffc86f38d952786c(this.writer);
          this.WriteBubbleRadius();
        }
        break;
      case CellKind.Kind35: case CellKind.Kind36:
      case CellKind.Kind44: case CellKind.Kind47:
        {
          spr8029 bOPPIECHART;
          bOPPIECHART = new spr8029(series);
          bOPPIECHART.__n5feceb66ffc86f38d952786c(this.writer);
        }
        break;
      case CellKind.Kind37: case CellKind.Kind38: case CellKind.Kind39:
      case CellKind.Kind40: case CellKind.Kind41: case CellKind.Kind42:
      case CellKind.Kind43:
        {
          spr7893 eCHINECHART = new spr7893();
          eCHINECHART.ayib(series.aian());
          eCHINECHART.__n5feceb66ffc86f38d952786c(this.writer);
          this.WriteBubbleRadius();
        }
        break;
      case CellKind.Kind45: case CellKind.Kind48:
        {
          spr8029 bOPPIECHART;
          bOPPIECHART = new spr8029(series);
          bOPPIECHART.__n5feceb66ffc86f38d952786c(this.writer);
          this.WriteBubbleRadius();
        }
        break;
      case CellKind.Kind46: case CellKind.Kind49:
        {
          spr593 ofPieChart = new spr593(series);
          ofPieChart.__n5feceb66ffc86f38d952786c(this.writer);
          // Raw ahyw bytes follow 4199 and their length, both written as shorts; a 6-byte array
          // writes 4199, 6, then the 6 bytes.
          if (series.ahyw != null)
          {
            this.writer.zeg((short)4199);
            this.writer.zeg((short)series.ahyw.Length);
            this.writer.zeg(series.ahyw);
          }
        }
        break;
      case CellKind.Kind57: case CellKind.Kind58:
        {
          spr7537 nETCHART;
          nETCHART = new spr7537(series);
          nETCHART.__n5feceb66ffc86f38d952786c(this.writer);
        }
        break;
      case CellKind.Kind59:
        {
          spr5700 aREACHART;
          aREACHART = new spr5700(series);
          aREACHART.__n5feceb66ffc86f38d952786c(this.writer);
        }
        break;
      case CellKind.Kind60: case CellKind.Kind61: case CellKind.Kind62:
      case CellKind.Kind63: case CellKind.Kind64:
        {
          spr9321 barCHART;
          barCHART = new spr9321(version, series);
          barCHART.__n5feceb66ffc86f38d952786c(this.writer);
        }
        break;
      case CellKind.Kind69: case CellKind.Kind70:
      case CellKind.Kind71: case CellKind.Kind72:
        {
          spr6384 pIE;
          pIE = new spr6384();
          pIE.aepn(kind, series);
          pIE.__n5feceb66ffc86f38d952786c(this.writer);
          this.WriteBubbleRadius();
        }
        break;
      case CellKind.Kind65: case CellKind.Kind66:
      case CellKind.Kind67: case CellKind.Kind68:
      default:
        throw new FormulaParseException(ErrorCode.Code0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    }

    // Depends only on the chart's prk() axis, not on the series kind.
    if (this.chart.prk().rzb() != 0)
    {
      spr2969 uSERSVDATA = new spr2969();
      uSERSVDATA.avlp();
      uSERSVDATA.__n5feceb66ffc86f38d952786c(this.writer);
    }
    if (this.chart.prv() && writeLegend)
    {
      this.WriteLegend();
    }
    if (series.aibb())
    {
      this.WriteCustomLabels(series);
    }
    // Label references are written in the fixed order 3, 2, 0, 1; type 3 also needs ajst to accept
    // the kind.
    if (series.aibm() && FeatureChecks.ajst(kind))
    {
      this.WriteLabelReference((byte)3, series.aiao());
    }
    if (series.aiaw())
    {
      this.WriteLabelReference((byte)2, series.aiay());
    }
    if (series.aiaz())
    {
      this.WriteLabelReference((byte)0, series.aiba());
    }
    if (series.aiat())
    {
      this.WriteLabelReference((byte)1, series.aiav());
    }

    // Only these kinds get a custom-series block; Kind12 does not, while Kind13 does.
    switch (kind)
    {
      case CellKind.Kind13:
      case CellKind.Kind21: case CellKind.Kind22: case CellKind.Kind23:
      case CellKind.Kind24: case CellKind.Kind25: case CellKind.Kind26:
      case CellKind.Kind27: case CellKind.Kind28: case CellKind.Kind29:
      case CellKind.Kind30: case CellKind.Kind31: case CellKind.Kind32:
      case CellKind.Kind33: case CellKind.Kind34:
      case CellKind.Kind36: case CellKind.Kind37: case CellKind.Kind38:
      case CellKind.Kind39:
      case CellKind.Kind47: case CellKind.Kind48:
      case CellKind.Kind50: case CellKind.Kind51: case CellKind.Kind52:
      case CellKind.Kind53: case CellKind.Kind54: case CellKind.Kind55:
      case CellKind.Kind56: case CellKind.Kind57:
      case CellKind.Kind60: case CellKind.Kind61: case CellKind.Kind62:
      case CellKind.Kind64:
        this.WriteCustomSeries(series);
        break;
    }
    this.writer.zeg(4148);
  }

  private void WriteLabelReference(byte labelType, ElementInfo reference)
  {
    spr3434 LABELTYPE = new spr3434(labelType);
    LABELTYPE.__n5feceb66ffc86f38d952786c(this.writer);
    spr2805 TRTHREE;
    TRTHREE = new spr2805(version, context.rco());
    TRTHREE.qbb(reference, false);
    TRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// The decision uses the chart-level kind pra(), not the series kind, so every group that calls
  /// this makes the same choice.
  /// </summary>
  private void WriteBubbleRadius()
  {
    if (!FeatureChecks.ajss(chart.pra()))
    {
      return;
    }

    spr8337 bRADIUS = new spr8337();
    bRADIUS.vyn(this.chart);
    bRADIUS.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// Writes two blocks of the same shape, for aibf() and then aibg(), each an spr9509 followed by a
  /// pair. The spr2805 and spr7816 are written even without a label, so both blocks keep the same
  /// record count. The first block also needs yqr() to be non-null before it fills the spr2805.
  /// </summary>
  private void WriteCustomLabels(AttributeName series)
  {
    spr9509 aTTACHEDLINEFMT;
    spr3299 customLabel;
    spr2805 tRTHREE;
    spr7816 sharedStrings;

    aTTACHEDLINEFMT = new spr9509(series.aibi());
    aTTACHEDLINEFMT.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);
    customLabel = series.aibf();
    tRTHREE = new spr2805(ExcelVersion2.Version5, context.rco());
    if (customLabel != null && customLabel.yqr() != null)
    {
      tRTHREE.qbb(customLabel.yqq(), false);
    }
    tRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
    sharedStrings = new spr7816(ExcelVersion2.Version5, context.rco());
    if (customLabel != null)
    {
      sharedStrings.spl(customLabel.yqt());
    }
    sharedStrings.__n5feceb66ffc86f38d952786c(this.writer);
    if (customLabel != null)
    {
      // The string record's spn() is passed as force, as in the one-argument WriteText.
      this.WriteText(customLabel.yqt(), sharedStrings.spn());
    }
    this.writer.zeg(4148);

    aTTACHEDLINEFMT = new spr9509(series.aibi());
    aTTACHEDLINEFMT.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);
    customLabel = series.aibg();
    tRTHREE = new spr2805(ExcelVersion2.Version5, context.rco());
    if (customLabel != null)
    {
      tRTHREE.qbb(customLabel.yqq(), false);
    }
    tRTHREE.__n5feceb66ffc86f38d952786c(this.writer);
    sharedStrings = new spr7816(ExcelVersion2.Version5, context.rco());
    if (customLabel != null)
    {
      sharedStrings.spl(customLabel.yqt());
    }
    sharedStrings.__n5feceb66ffc86f38d952786c(this.writer);
    if (customLabel != null)
    {
      this.WriteText(customLabel.yqt(), sharedStrings.spn());
    }
    this.writer.zeg(4148);
  }

  private void WriteChartFormat(CellKind kind)
  {
    spr7178 aXISLINE;
    aXISLINE = new spr7178();
    aXISLINE.vyo(kind);
    aXISLINE.__n5feceb66ffc86f38d952786c(this.writer);
  }

  /// <summary>
  /// Inside the pair, the spr7178 comes first, then the optional parts of aiag() in a fixed order:
  /// mwj, mwi, mwp, then the mwq and mws flags (written together in one spr5067 if either is set),
  /// then mwn. The pair is closed even when aiag() is null.
  /// </summary>
  private void WriteCustomSeries(AttributeName series)
  {
    CellDataRecord customchart = new CellDataRecord();
    customchart.SetCellKind(series.aian());

    customchart.__n5feceb66ffc86f38d952786c(this.writer);

    this.writer.zeg(4147);
    this.WriteChartFormat(series.aian());
    NodeWrapper CustomSerDataTypeValues = series.aiag();
    if (CustomSerDataTypeValues != null)
    {
      if (CustomSerDataTypeValues.mwj() != null)
      {
        spr2805 data;
        data = new spr2805(version, context.rco());
        data.qbb(CustomSerDataTypeValues.mwj(), false);
        data.__n5feceb66ffc86f38d952786c(this.writer);
      }
      if (CustomSerDataTypeValues.mwi() != null)
      {
        spr7816 sSString;
        sSString = new spr7816(version, context.rco());
        sSString.spl(CustomSerDataTypeValues.mwi());
        sSString.__n5feceb66ffc86f38d952786c(this.writer);
      }
      if (CustomSerDataTypeValues.mwp() != null)
      {
        spr8396 customsh;

        customsh = new spr8396();
        customsh.amrs(CustomSerDataTypeValues.mwp());
        customsh.__n5feceb66ffc86f38d952786c(this.writer);
      }
      if (CustomSerDataTypeValues.mwq() || CustomSerDataTypeValues.mws())
      {
        spr5067 SIIndex;
        SIIndex = new spr5067(CustomSerDataTypeValues.mwq(), false, CustomSerDataTypeValues.mws());
        SIIndex.__n5feceb66ffc86f38d952786c(this.writer);
      }
      if (CustomSerDataTypeValues.mwn() != null)
      {
        spr8864 itemList;
        itemList = new spr8864(context.rcn(), context.rco());
        itemList.qaw(CustomSerDataTypeValues.mwn(), 0);
        itemList.__n5feceb66ffc86f38d952786c(this.writer);
      }
    }
    this.writer.zeg(4148);
  }

  /// <summary>
  /// The spr5270 is written when prq() lacks pmj() or pmo(), and its acfl result supplies the sizes
  /// for GetFrameHash; in the other case those sizes stay null. The raw ypv and ypw records sit
  /// between aepp(9, 1, 0, 0) and acfj(9, 0, 0, 0).
  /// </summary>
  private void WriteLegend()
  {
    spr5035 axisP;
    int[] legendFontSize = null;
    spr8290 sERIESCHART;
    Canvas2 gGROUP;
    BorderRenderer chartArea = chart.prq();

    spr3766 cHART;
    cHART = new spr3766(version);
    if (chartArea != null)
    {
      cHART.aimg(chart.prq());
    }
    cHART.aimg((byte)chart.prp().yqe());
    cHART.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);

    spr5270 sERTEXT;
    if (!this.chart.prq().pmj() || !this.chart.prq().pmo())
    {
      sERTEXT = new spr5270(true);
      legendFontSize = sERTEXT.acfl(chart.prp());
      sERTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    }

    ImageHeaderWriter aLTERNATIVETEXT;
    aLTERNATIVETEXT = new ImageHeaderWriter(version);
    int[] fontSize = aLTERNATIVETEXT.GetHeaderValues((BorderRenderer)chart.prp());
    aLTERNATIVETEXT.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4147);
    sERTEXT = new spr5270(false);
    sERTEXT.__n5feceb66ffc86f38d952786c(this.writer);
    this.WriteFontIndex(chart.prp().pmf(), chart.prp().pmg(), 0, null);
    spr550 tEXTINTERROWGAP = new spr550();
    tEXTINTERROWGAP.aimx();
    tEXTINTERROWGAP.__n5feceb66ffc86f38d952786c(this.writer);
    this.writer.zeg(4148);

    // Same area block as WriteFormulaResult, written inline with false passed to qbb.
    if (!this.chart.prq().pnc())
    {
      if (chartArea.pmo())
      {
        axisP = new spr5035((byte)3);
      }
      else
      {
        axisP = new spr5035((byte)2);
      }
      axisP.spe(chartArea);
      axisP.__n5feceb66ffc86f38d952786c(this.writer);

      this.writer.zeg(4147);
      spr2805 datap;
      datap = new spr2805(version, context.rco());
      datap.qbb(chartArea.pmb(), false);
      datap.__n5feceb66ffc86f38d952786c(this.writer);
      this.WriteText(chartArea.pmd());
      this.writer.zeg(4148);
    }

    gGROUP = chart.prp();
    if (gGROUP.ypv != null || gGROUP.ypw != null)
    {
      sERIESCHART = new spr8290();
      sERIESCHART.aepp(9, 1, 0, 0);
      sERIESCHART.__n5feceb66ffc86f38d952786c(this.writer);

      if (gGROUP.ypv != null)
      {
        // The hash is written into ypv in place at bytes 12–15, so ypv must hold at least 16 bytes
        // or Array.Copy throws. The group keeps the changed bytes after this call.
        int marginHash = this.GetFrameHash(gGROUP, legendFontSize);
        Array.Copy(BitConverter.GetBytes(marginHash), 0, gGROUP.ypv, 12, 4);

        int dateCount;
        byte[] byte1;
        // The buffer holds two fixed leading bytes, then two bytes of the length, then the
        // payload. A 20-byte ypv gives a 24-byte buffer, with 20 in bytes 2–3 on a little-endian
        // machine, because BitConverter follows machine byte order.
        dateCount = gGROUP.ypv.Length;
        byte1 = new byte[dateCount + 4];
        byte1[0] = 0x9d;
        byte1[1] = 0x08;
        Array.Copy(BitConverter.GetBytes(dateCount), 0, byte1, 2, 2);
        Array.Copy(gGROUP.ypv, 0, byte1, 4, dateCount);

        this.writer.zeg(byte1);
      }

      if (gGROUP.ypw != null)
      {
        spr4635 layout = new spr4635();
        // fontSize must hold at least five entries, since indices 0–4 are read.
        layout.msv(spr37.aduz(gGROUP.__n4a44dc15364204a80fe80e90(), fontSize[0], fontSize[1], fontSize[2], fontSize[3], fontSize[4]));

        int extraCount;
        byte[] byte2;
        extraCount = gGROUP.ypw.Length;
        byte2 = new byte[extraCount + 4];
        byte2[0] = 0xa5;
        byte2[1] = 0x08;
        Array.Copy(BitConverter.GetBytes(extraCount), 0, byte2, 2, 2);
        Array.Copy(gGROUP.ypw, 0, byte2, 4, extraCount);

        this.writer.zeg(byte2);
      }

      spr9244 endBlock = new spr9244();
      endBlock.acfj(9, 0, 0, 0);
      endBlock.__n5feceb66ffc86f38d952786c(this.writer);
    }
    this.writer.zeg(4148);
  }

  /// <summary>
  /// XORs pmt() with pmv(), then each scaled size when sizes are given, then 1 for each of pmk(),
  /// pmm() and pmo() that is false. A size is multiplied by rer(), divided by 72, raised by 0.5 and
  /// truncated. For example, pmt 10 and pmv 3 give 9; sizes 12 and 10 with rer() 96 scale to 16 and
  /// 13, so 9^16=25 and 25^13=20; if only pmm() is false, the result is 21.
  /// </summary>
  private int GetFrameHash(Canvas2 group, int[] aSize)
  {
    int aHash;
    aHash = group.pmt() ^ group.pmv();
    if (aSize != null)
    {
      aHash ^= (int)(aSize[0] * this.context.rer() / 72f + 0.5);
      aHash ^= (int)(aSize[1] * this.context.rer() / 72f + 0.5);
    }
    aHash ^= group.pmk() ? 0 : 1;
    aHash ^= group.pmm() ? 0 : 1;
    aHash ^= group.pmo() ? 0 : 1;
    return aHash;
  }

  /// <summary>
  /// Uses 3 when pmo() is true and 2 otherwise. isSecondary only reaches qbb's flag: the plot area
  /// passes false and label cells pass true.
  /// </summary>
  internal void WriteFormulaResult(BorderRenderer area, bool isSecondary)
  {
    spr5035 axisP;

    if (area.pmo())
    {
      axisP = new spr5035((byte)3);
    }
    else
    {
      axisP = new spr5035((byte)2);
    }

    axisP.spe(area);
    axisP.__n5feceb66ffc86f38d952786c(this.writer);

    this.writer.zeg(4147);
    spr2805 datap;
    datap = new spr2805(version, context.rco());
    datap.qbb(area.pmb(), isSecondary);
    datap.__n5feceb66ffc86f38d952786c(this.writer);
    this.WriteText(area.pmd());
    this.writer.zeg(4148);
  }
}
