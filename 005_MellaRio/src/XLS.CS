internal class ResourceReaderBase : XlsChartAxes {
    internal ResourceReaderBase(ExcelObjectFactory application, object parent) : base((IWorkbookApplication)application, parent) {
    }

    internal ResourceReaderBase(ExcelObjectFactory application, object parent, bool flag) : base((IWorkbookApplication)application, parent, flag) {
    }

}

internal class EntryList3 : System.Collections.Generic.List<EntryItem> {
    public EntryList3() {
    }

    public void AddEntry(EntryItem entry) {
        Add(entry);
    }

}

internal class EmbeddedObjectInfo {
    private int firstValue, secondValue, thirdValue, fourthValue;

    private string firstText, secondText, thirdText;

    private byte[] payload;

    internal byte[] Payload {
        get {
            return payload;
        }
        set {
            payload = value;
        }
    }

    internal EmbeddedObjectInfo() {
        firstValue = 16;
        secondValue = 16;
        thirdValue = 128;
        fourthValue = 20;
        firstText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        secondText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        thirdText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
    }

    internal void ReadXml(System.Xml.XmlReader reader) {
        string text;

        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) {
            throw new System.Xml.XmlException();
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            firstValue = System.Convert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            secondValue = System.Convert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            thirdValue = System.Convert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            fourthValue = System.Convert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            firstText = reader.Value;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            secondText = reader.Value;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            thirdText = reader.Value;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            text = reader.Value;
            payload = System.Convert.FromBase64String(text);
        }
    }

    internal void WriteXml(System.Xml.XmlWriter writer) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), firstValue.ToString());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), secondValue.ToString());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), thirdValue.ToString());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), fourthValue.ToString());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), firstText.ToString());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), secondText.ToString());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), thirdText.ToString());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), System.Convert.ToBase64String(payload));
        writer.WriteEndElement();
    }
}

[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCode()]
internal class StringResources {
    private static System.Resources.ResourceManager resourceManager;

    private static System.Globalization.CultureInfo culture;

    internal StringResources() {
    }

    internal static System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceManager, null)) {
          System.Resources.ResourceManager temp;
          temp = new System.Resources.ResourceManager(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), typeof(StringResources).Assembly);

          resourceManager = temp;
        }

        return resourceManager;
      }
    }

    internal static System.Globalization.CultureInfo Culture {
      get {
        return culture;
      }
      set {
        culture = value;
      }
    }

    internal static string ResourceText9 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), culture);
      }
    }

    internal static string ResourceText14 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), culture);
      }
    }

    internal static string ResourceText11 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), culture);
      }
    }

    internal static string ResourceText11Alt {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), culture);
      }
    }

    internal static string ResourceText10 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), culture);
      }
    }

    internal static string ResourceText13 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), culture);
      }
    }

    internal static string ResourceText10Alt {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), culture);
      }
    }

    internal static string ResourceText2 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), culture);
      }
    }

    internal static string ResourceText12 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), culture);
      }
    }

    internal static string ResourceText5 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), culture);
      }
    }

    internal static string ResourceText0 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), culture);
      }
    }

    internal static string ResourceText6 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), culture);
      }
    }

    internal static string ResourceText5Alt {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), culture);
      }
    }

    internal static string ResourceText5Beta {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), culture);
      }
    }

    internal static string ResourceText15 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), culture);
      }
    }

    internal static string ResourceText18 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), culture);
      }
    }

    internal static string ResourceText10Beta {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), culture);
      }
    }

    internal static string ResourceText5Gamma {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), culture);
      }
    }

    internal static string ResourceText12Alt {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), culture);
      }
    }

    internal static string ResourceText2Alt {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), culture);
      }
    }

    internal static string ResourceText6Alt {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), culture);
      }
    }

    internal static string ResourceText2Beta {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), culture);
      }
    }

    internal static string ResourceText19 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), culture);
      }
    }

    internal static string ResourceText1 {
      get {
        return ResourceManager.GetString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), culture);
      }
    }
}
