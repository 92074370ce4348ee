internal partial class ChartDataWriter : ShapeBase, Spire.Presentation.Charts.IChart
{
  /// <summary>
  /// Stores, for the given chart type, the constructor of the given type that takes no parameters,
  /// searching both public and non-public instance constructors. If the type has no such
  /// constructor, GetConstructor returns null and that null is the value stored.
  /// </summary>
  private static void RegisterConstructor(Spire.Presentation.Charts.ChartType chartType, System.Type type)
  {
    ConstructorMap.Add((object)chartType, (object)type.GetConstructor(
                                      System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                                      (System.Reflection.Binder)null,
                                      System.Type.EmptyTypes,
                                      (System.Reflection.ParameterModifier[])null));
  }

  /// <summary>
  /// Applies the default settings, then follows the chart element's relationship id to the chart
  /// part in the package. Axes and the other chart settings are read only when that part is found;
  /// otherwise AutoFlag records that no chart record exists yet.
  /// </summary>
  internal ChartDataWriter(Spire.Presentation.ActiveSlide slide, ShapeElement2 element, SlideRegistry registry) : base(slide, element, registry)
  {
    this.ShapeType = Spire.Presentation.Charts.ChartShapeType.None;
    this.Style = Spire.Presentation.Charts.ChartStyle.Style2;
    this.DisplayBlanksAs = Spire.Presentation.Charts.DisplayBlanksAsType.Zero;
    this.HasLegend = true;
    this.HasLegend2 = true;
    // This one key is passed to every string lookup in the constructor. Each looked-up string is
    // used as an element name, an attribute name or a relationship type.
    int key = 18;
    this.cache = element;
    ElementNode chartNode = element.FindChildByName().SelectChild(
        Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
        Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key));
    string relationshipId = chartNode.GetAttribute(
        Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
        Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key));
    // The slide's relationship entries are scanned in order, and the first one with both the
    // matching relationship type and the matching id wins.
    System.Collections.IEnumerator enumerator = ownerSlide.GetSlideDocument().GetEntries().GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        AnimationItem item = (AnimationItem)enumerator.Current;
        if (item.GetRelationshipType() == Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key)
            && relationshipId == item.GetId())
        {
          // The package's parts table is keyed by the relationship target. The part's Info holds
          // the parsed chart record that every later read goes through.
          this.Layout = (CachedResource)Spire.Presentation.Presentation.Current.Package.partsByName[(object)item.GetTarget()];
          this.chartRecord = (EffectRegistryRecord)this.Layout.Info;
          break;
        }
      }
    }
    finally
    {
      // The enumerator is disposed only if it implements IDisposable, the same cleanup a foreach
      // loop performs.
      System.IDisposable disposable = enumerator as System.IDisposable;
      if (null != disposable)
      {
        disposable.Dispose();
      }
    }
    this.AutoFlag = null == this.chartRecord;
    if (!this.AutoFlag)
    {
      // False means the existing record is read as it is, and no new chart part is built from a
      // template.
      this.ConfigureAxes(false);
    }
  }

  /// <summary>
  /// Builds a candidate part name from two looked-up strings around a counter that starts at 1. The
  /// counter goes up until the package has no part under that name. For example, if the names for 1
  /// and 2 are taken, the name for 3 is returned.
  /// </summary>
  internal string NextSeriesName()
  {
    int key = 13;
    int index = 1;
    string name = Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key) + index.ToString() +
                  Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key);
    while (Spire.Presentation.Presentation.Current.Package.partsByName[(object)name] != null)
    {
      index++;
      name = Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key) + index.ToString() +
             Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key);
    }
    return name;
  }

  /// <summary>
  /// With createNew true, this first builds a fresh chart part from the template for ChartKind,
  /// registers it and relinks the slide's chart element to it. In every case it then copies the
  /// chart space's settings into this wrapper and sorts the plot area's axes into roles. If neither
  /// a value axis nor a secondary axis turns up, it adds hidden placeholder axes. With createNew
  /// false, chartRecord must already be set.
  /// </summary>
  internal void ConfigureAxes(bool createNew)
  {
    int key = 0;
    if (createNew)
    {
      System.Collections.IEnumerator templates = AllCharts.GetEnumerator();
      try
      {
        while (templates.MoveNext())
        {
          // Each template entry is an object array: item 0 is the chart type and item 1 is a
          // format string that takes three arguments.
          object[] template = (object[])templates.Current;
          Spire.Presentation.Charts.ChartType templateType = (Spire.Presentation.Charts.ChartType)template[0];
          if (templateType != this.ChartKind)
          {
            continue;
          }
          string format = (string)template[1];
          // Naming the part through NextSeriesName keeps it from colliding with any part already
          // in the package.
          CachedResource resource = new CachedResource(this.NextSeriesName());
          Spire.Presentation.Presentation.Current.Package.AddPart(resource);
          this.chartRecord = new EffectRegistryRecord(Spire.Presentation.Presentation.Current.Package);
          this.chartRecord.SetEntries(new XmlEntryCollection());
          this.chartRecord.Resource = resource;
          // The record and the resource point at each other, so either one can be reached from the
          // other later.
          resource.Info = this.chartRecord;
          resource.Location = Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key);
          System.IO.TextReader textReader = new System.IO.StringReader(string.Format(format,
              (object)Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
              (object)Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
              (object)Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key)));
          System.Xml.XmlReader xmlReader = new System.Xml.XmlTextReader(textReader);
          // Load parses the formatted template XML into the record before OnAttach runs on the
          // loaded content.
          this.chartRecord.Load(xmlReader);
          this.chartRecord.OnAttach();
          if (this.chartRecord.Content.ChartSpace.ExternalData != null)
          {
            // The copied template's external-data relationship id is reset to empty. The new
            // part's relationship entries start as the empty collection created above.
            this.chartRecord.Content.ChartSpace.ExternalData.RelationshipId = string.Empty;
          }
          // This gets the slide's relationship entry for the new part's source. Its id is written
          // into the chart element, replacing the link the constructor followed.
          AnimationItem relationship = Slide.GetSlideDocument().GetEntries().GetEntry(
              Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key), resource.Source);
          ElementNode chartNode = this.cache.FindChildByName().SelectChild(
              Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
              Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key));
          chartNode.SetAttribute(
              Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
              Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
              relationship.GetId());
          // A relationships part is added only if none exists under the derived name. Its metadata
          // is the same entry collection the record uses. It goes straight into the parts table
          // instead of through AddPart.
          string relsName = PresentationPackage.GetRelsPartName(resource.Source);
          if (Spire.Presentation.Presentation.Current.Package.partsByName[(object)relsName] == null)
          {
            CachedResource rels = new CachedResource(relsName);
            rels.Metadata = resource.Info.GetEntries();
            rels.Location = Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key);
            Spire.Presentation.Presentation.Current.Package.partsByName.Add((object)rels.Source, (object)rels);
          }
          break;
        }
      }
      finally
      {
        System.IDisposable disposable = templates as System.IDisposable;
        if (null != disposable)
        {
          disposable.Dispose();
        }
      }
    }

    if (this.chartRecord.Content.ChartSpace.StyleElement != null)
    {
      // The stored style value is reduced by one before the cast. A stored 2, for example, becomes
      // the ChartStyle member whose numeric value is 1.
      this.Style = (Spire.Presentation.Charts.ChartStyle)(this.chartRecord.Content.ChartSpace.StyleElement.Value - 1);
    }
    this.ChartData = this.chartRecord.Content.ChartSpace.Chart;
    this.TitleText = this.chartRecord.Content.ChartSpace.TextProperties;
    // Presence flags come from whether the element exists, but the wrapper objects are built even
    // when their element is null.
    this.HasTextArea = !(this.ChartData.CommandWriter == null);
    this.TextArea = new Spire.Presentation.Charts.ChartTextArea(this.ChartData.CommandWriter, this);
    this.BackWall = new Spire.Presentation.Charts.ChartWallsOrFloor(this.ChartData.EntranceBehavior, this);
    this.FloorWall = new Spire.Presentation.Charts.ChartWallsOrFloor(this.ChartData.ExitBehavior, this);
    this.SideWall = new Spire.Presentation.Charts.ChartWallsOrFloor(this.ChartData.EmphasisBehavior, this);
    ShapeTypeHolder shapeHolder = this.ChartData.ChildTimelineWriter.GetView3D().GetShapeHolder();
    if (shapeHolder != null)
    {
      this.ShapeType = shapeHolder.ShapeType;
    }
    this.HasDataTable = !(this.ChartData.ChildTimelineWriter.DataTableElement == null);
    this.DataTable = new Spire.Presentation.Charts.ChartDataTable(this.ChartData.ChildTimelineWriter.DataTableElement, this);
    if (this.ChartData.ParameterListWriter != null)
    {
      this.DisplayBlanksAs = this.ChartData.ParameterListWriter.BlanksMode;
    }
    if (this.ChartData.ConditionListWriter != null)
    {
      this.Rotation3D = new Spire.Presentation.Charts.ChartRotationThreeD(this.ChartData.ConditionListWriter);
    }
    // The effect format starts with no backing element and is replaced only when the chart space
    // has shape properties.
    this.EffectFormat = new Spire.Presentation.Charts.ChartEffectFormat((ExtensionElement)null, this);
    if (this.chartRecord.Content.ChartSpace.ShapeProperties != null)
    {
      this.EffectFormat = new Spire.Presentation.Charts.ChartEffectFormat(this.chartRecord.Content.ChartSpace.ShapeProperties, this);
    }
    this.DepthGap = this.ChartData.ChildTimelineWriter.GetView3D().GetDepthGap();
    this.Gap = this.ChartData.ChildTimelineWriter.GetView3D().GetGap();
    this.ColumnCount = this.ChartData.ChildTimelineWriter.GetView3D().GetColumnCount();
    // HasLegend is overwritten here from the legend element's presence. HasLegend2 keeps its
    // constructor default of true unless its element exists.
    this.HasLegend = !(this.ChartData.TimeNodeWriter == null);
    this.Legend = new Spire.Presentation.Charts.ChartLegend(this.ChartData.TimeNodeWriter, this);
    this.PlotArea = new Spire.Presentation.Charts.ChartPlotArea(this.ChartData.ChildTimelineWriter, this);
    if (this.ChartData.ColorEffectWriter != null)
    {
      this.HasLegend2 = this.ChartData.ColorEffectWriter.Value;
    }
    // ChartKind is recomputed from the loaded data. For a new chart, this is the kind
    // LoadSeries(true) sees.
    this.ChartKind = this.ResolveChartType(this.ChartData);
    if (createNew)
    {
      this.LoadSeries(true);
    }

    // DateAxisData and DateAxisSerializer share one flag: the first axis of either type becomes
    // the category axis and later ones become the value axis. The first AxisSlot becomes the
    // series axis, and each later one overwrites the secondary axis. Only the first EffectNode7
    // becomes the depth axis, and axes of any other type are ignored. For example, the order
    // DateAxisData, AxisSlot, DateAxisData, AxisSlot yields category, series, value, secondary.
    bool categoryAssigned = false;
    bool seriesAssigned = false;
    for (int index = 0; index < this.ChartData.ChildTimelineWriter.Axes.Count; index++)
    {
      System.Type axisType = this.ChartData.ChildTimelineWriter.Axes[index].GetType();
      if (axisType == typeof(DateAxisData))
      {
        if (categoryAssigned)
        {
          this.ValueAxis = new Spire.Presentation.Charts.ChartAxis((DateAxisData)this.ChartData.ChildTimelineWriter.Axes[index], this);
          // A value axis taken from DateAxisData is set to cross at the maximum. One taken from
          // DateAxisSerializer is instead marked as a date axis.
          this.ValueAxis.SetCrossType(Spire.Presentation.Charts.ChartCrossesType.Maximum);
        }
        else
        {
          this.CategoryAxis = new Spire.Presentation.Charts.ChartAxis((DateAxisData)this.ChartData.ChildTimelineWriter.Axes[index], this);
          categoryAssigned = true;
        }
      }
      else if (axisType == typeof(AxisSlot))
      {
        if (seriesAssigned)
        {
          this.SecondaryAxis = new Spire.Presentation.Charts.ChartAxis((AxisSlot)this.ChartData.ChildTimelineWriter.Axes[index], this);
        }
        else
        {
          this.SeriesAxis = new Spire.Presentation.Charts.ChartAxis((AxisSlot)this.ChartData.ChildTimelineWriter.Axes[index], this);
          seriesAssigned = true;
        }
      }
      else if (axisType == typeof(DateAxisSerializer))
      {
        if (categoryAssigned)
        {
          this.ValueAxis = new Spire.Presentation.Charts.ChartAxis((DateAxisSerializer)this.ChartData.ChildTimelineWriter.Axes[index], this);
          this.ValueAxis.IsDateAxis = true;
        }
        else
        {
          this.CategoryAxis = new Spire.Presentation.Charts.ChartAxis((DateAxisSerializer)this.ChartData.ChildTimelineWriter.Axes[index], this);
          this.CategoryAxis.IsDateAxis = true;
          categoryAssigned = true;
        }
      }
      else if (axisType == typeof(EffectNode7))
      {
        if (this.DepthAxis == null)
        {
          this.DepthAxis = new Spire.Presentation.Charts.ChartAxis((EffectNode7)this.ChartData.ChildTimelineWriter.Axes[index], this);
        }
      }
    }

    // Placeholders are skipped if either getter already returns an axis.
    if (this.GetSecondaryAxis() != null)
    {
      return;
    }
    if (this.GetValueAxis() != null)
    {
      return;
    }
    // Both placeholder axes are created without backing data.
    this.SecondaryAxis = new Spire.Presentation.Charts.ChartAxis();
    this.ValueAxis = new Spire.Presentation.Charts.ChartAxis();
    this.GetValueAxis().SetCrossType(this.GetSecondaryAxis().GetCrossType());
    this.GetSecondaryAxis().SetCrossType(this.GetValueAxis().GetCrossType());
    // The secondary placeholder is moved to the right only when a series axis exists and sits on
    // the left.
    if (this.GetSeriesAxis() != null && this.GetSeriesAxis().Position == Spire.Presentation.Charts.AxisPositionType.Left)
    {
      this.GetSecondaryAxis().Position = Spire.Presentation.Charts.AxisPositionType.Right;
    }
    // The placeholders' gridlines get no fill. The value placeholder crosses at the maximum, shows
    // no tick labels and is hidden.
    this.GetSecondaryAxis().MinorGridLines.FillFormat.FillType = Spire.Presentation.Drawing.FillFormatType.None;
    this.GetValueAxis().MajorGridTextLines.FillFormat.FillType = Spire.Presentation.Drawing.FillFormatType.None;
    this.GetValueAxis().MinorGridLines.FillFormat.FillType = Spire.Presentation.Drawing.FillFormatType.None;
    this.GetSecondaryAxis().TitleInfo = new AxisTitle();
    this.GetSecondaryAxis().TitleInfo.Kind = AxisKind2.Default;
    this.GetValueAxis().ChartCrossType = Spire.Presentation.Charts.ChartCrossesType.Maximum;
    this.GetValueAxis().TickLabelPosition = Spire.Presentation.Charts.TickLabelPositionType.TickLabelPositionNone;
    this.GetValueAxis().IsVisible = false;
  }

  /// <summary>
  /// Returns the index of the plot area's chart group that matches the series' type and
  /// secondary-axis flag. If no group matches, the first group of that type's template is appended
  /// and its new index returned. For example, with groups [bar primary, line primary] and a line
  /// series on the secondary axis, nothing matches and the new group lands at index 2. A template
  /// for the series type must exist.
  /// </summary>
  internal int FindSeriesIndex(Spire.Presentation.Charts.ChartSeriesDataFormat series)
  {
    int key = 17;
    Spire.Presentation.Charts.ChartType seriesType = series.Type;
    System.Collections.IEnumerator groups = this.ChartData.ChildTimelineWriter.ChartGroups.GetEnumerator();
    try
    {
      while (groups.MoveNext())
      {
        ChartPartBase group = (ChartPartBase)groups.Current;
        if (group.GetChartType() == seriesType && series.PlotOnSecondAxis == group.OnSecondaryAxis)
        {
          // The first matching group in enumeration order is used, even if later groups also
          // match.
          return this.ChartData.ChildTimelineWriter.ChartGroups.IndexOf((object)group);
        }
      }
    }
    finally
    {
      System.IDisposable disposable = groups as System.IDisposable;
      if (null != disposable)
      {
        disposable.Dispose();
      }
    }

    // Unlike ConfigureAxes, this parses the template only in memory and adds no part to the
    // package.
    EffectRegistryRecord template = null;
    System.Collections.IEnumerator templates = AllCharts.GetEnumerator();
    try
    {
      while (templates.MoveNext())
      {
        object[] entry = (object[])templates.Current;
        Spire.Presentation.Charts.ChartType templateType = (Spire.Presentation.Charts.ChartType)entry[0];
        if (templateType != seriesType)
        {
          continue;
        }
        string format = (string)entry[1];
        System.IO.TextReader textReader = new System.IO.StringReader(string.Format(format,
            (object)Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
            (object)Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key),
            (object)Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key)));
        System.Xml.XmlReader xmlReader = new System.Xml.XmlTextReader(textReader);
        template = new EffectRegistryRecord(Spire.Presentation.Presentation.Current.Package);
        template.Load(xmlReader);
        template.OnAttach();
        break;
      }
    }
    finally
    {
      System.IDisposable disposable = templates as System.IDisposable;
      if (null != disposable)
      {
        disposable.Dispose();
      }
    }

    // Only the template's first chart group is taken. It gets the series' secondary-axis flag
    // before it joins this chart's group list.
    ChartPartBase newGroup = (ChartPartBase)template.Content.ChartSpace.Chart.ChildTimelineWriter.ChartGroups[0];
    newGroup.OnSecondaryAxis = series.PlotOnSecondAxis;
    this.ChartData.ChildTimelineWriter.ChartGroups.Add((object)newGroup);
    // The group was just added as a new object, so IndexOf returns the last position in the list.
    return this.ChartData.ChildTimelineWriter.ChartGroups.IndexOf((object)newGroup);
  }
}
