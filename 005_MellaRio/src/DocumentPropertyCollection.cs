using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Interface;
using MellaRio.Core.Parser;
using MellaRio.Core;
using MellaRio.Base.Collections;

/// <summary>
/// Collection of <see cref="DocumentProperty"/> class.
/// </summary>
internal class DocumentPropertyCollection : CollectionExtended<DocumentProperty>, ICustomDocumentProperties
{
    #region Constants
    internal const string PropertySetFormatIdText = "D5CDD505-2E9C-101B-9397-08002B2CF9AE";

    internal static readonly Guid PropertySetGuid = new Guid(PropertySetFormatIdText);
    #endregion

    #region Fields
    private Dictionary<string, DocumentProperty> m_dic = new Dictionary<string, DocumentProperty>();
    #endregion

    protected override void OnClearComplete()
    {
        m_dic.Clear();
    }

    #region Constructors

    internal DocumentPropertyCollection(IWorkbookApplication workbook, object parent)
        : base(workbook, parent)
    { }

    #endregion


    #region Methods

    /// <summary>
    /// Adds property with the specified name.
    /// </summary>
    /// <param name="name">Name of property.</param>
    /// <returns>Added property.</returns>
    public IDocumentProperty GetOrCreateProperty(string name)
    {
        DocumentProperty prop = new DocumentProperty(name, null);
        m_dic.Add(name, prop);
        base.Add(prop);
        return prop;
    }

    /// <summary>
    /// Removes property from the collection.
    /// </summary>
    /// <param name="name">Name of the property to remove.</param>
    public void Remove(string name)
    {
        DocumentProperty prop;
        if (m_dic.TryGetValue(name, out prop))
        {
            m_dic.Remove(name);
            Remove(prop);
        }
    }
    /// <summary>
    /// Determines whether collection contains property with specified name.
    /// </summary>
    /// <param name="name">Property name to search.</param>
    /// <returns>Whether collection contains property with specified name.</returns>
    public bool Contains(string name)
    {
        return m_dic.ContainsKey(name);
    }

    /// <summary>
    /// Add text property.
    /// </summary>
    /// <param name="name">Property name.</param>
    /// <param name="value">Property value.</param>
    public void Add(string name, string value)
    {
        IDocumentProperty prop = GetOrCreateProperty(name);
        prop.Text = value;
    }

    /// <summary>
    /// Add boolean property.
    /// </summary>
    /// <param name="name">Property name.</param>
    /// <param name="value">Property value.</param>
    void ICustomDocumentProperties.Add(string name, bool value)
    {
        IDocumentProperty prop = GetOrCreateProperty(name);
        prop.Boolean = value;
    }

    /// <summary>
    /// Add datetime property.
    /// </summary>
    /// <param name="name">Property name.</param>
    /// <param name="value">Property value.</param>
    void ICustomDocumentProperties.Add(string name, DateTime value)
    {
        IDocumentProperty prop = GetOrCreateProperty(name);
        prop.DateTime = value;
    }

    /// <summary>
    /// Add integer property.
    /// </summary>
    /// <param name="name">Property name.</param>
    /// <param name="value">Property value.</param>
    void ICustomDocumentProperties.Add(string name, int value)
    {
        IDocumentProperty prop = GetOrCreateProperty(name);
        prop.Int32 = value;
    }


    /// <summary>
    /// Add double property.
    /// </summary>
    /// <param name="name">Property name.</param>
    /// <param name="value">Property value.</param>
    void ICustomDocumentProperties.Add(string name, double value)
    {
        IDocumentProperty prop = GetOrCreateProperty(name);
        prop.Double = value;
    }
    #endregion

    #region ICustomDocumentProperties Members
    IDocumentProperty ICustomDocumentProperties.this[string name]
    {
        get
        {
            IDocumentProperty doc = GetDocumentProperty(name);
            if (doc == null)
            {
                return GetOrCreateProperty(name);
            }

            return doc;
        }
    }

    IDocumentProperty ICustomDocumentProperties.this[int index]
    {
        get
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "index");
            }

            if (index > Count - 1)
            {
                throw new ArgumentOutOfRangeException("index", "index");
            }

            return InnerList[index];
        }
    }
    #endregion

    #region Lookup

    internal IDocumentProperty GetDocumentProperty(string name)
    {
        DocumentProperty prop;
        m_dic.TryGetValue(name, out prop);
        return prop;
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Fills data for property set section.
    /// </summary>
    /// <param name="section">Property set section.</param>
    [CLSCompliant(false)]
    internal void SerializeGlobalExtra(PropertySetSection section)
    {
        XlsBuiltInDocumentProperties.CreateProperties(section, m_dic.Values);
    }

    /// <summary>
    /// Creates document summary information
    /// </summary>
    /// <param name="stream">Property set stream.</param>
    [CLSCompliant(false)]
    internal void SerializeSummaryInformation(PropertySetStream stream)
    {
        XlsBuiltInDocumentProperties.CreateProperties(stream, PropertySetGuid, m_dic.Values);
    }

    /// <summary>
    /// Writes properties to the property set stream.
    /// </summary>
    /// <param name="stream">Property set stream.</param>
    internal void WriteBuiltInProperties(PropertySetStream stream)
    {
        XlsBuiltInDocumentProperties.CreateProperties(stream, PropertySetGuid, m_dic, List, true, false);
    }

    /// <summary>
    /// Parses property set storage.
    /// </summary>
    /// <param name="storage">Property set storage.</param>
    [CLSCompliant(false)]
    internal void ParseGlobalExtra(PropertySetStorage storage)
    {
        List<PropertySetSection> sections = storage.GetSections();
        int i = 0;
        int count = sections.Count;
        for (; i < count; i++)
        {
            PropertySetSection section = sections[i];
            if (section.GetFormatId() != PropertySetGuid)
            {
                continue;
            }
            XlsBuiltInDocumentProperties.ParseProperties(section, m_dic, InnerList, true, false);
        }
    }
    #endregion
}
