/*
 * Reads a workbook XML stream into an ExcelModel by walking the root element's children with one
 * shared XmlTextReader. Names, worksheet, chart and styles elements are each handed to a dedicated
 * reader or to InitNames, which all fill the same model. Every other element is skipped along with
 * its children.
 */
using System;
using System.Xml;

internal class CConvertor
{
    #region 字段
    /// <summary>
    /// Target that every sub-reader writes into; it is set once by the constructor.
    /// </summary>
    private ExcelModel m_model;

    /// <summary>
    /// The helper methods keep reading where ReadSheet stopped, so each must leave the reader past
    /// the element it handled.
    /// </summary>
    private XmlTextReader m_reader;
    #endregion

    #region 构造函数
    internal CConvertor(ExcelModel model)
    {
        m_model = model;
    }
    #endregion

    #region 方法
    #region ReadSheet
    internal void ReadSheet(DataStream stream)
    {
        // A null reader from the factory is treated as unreadable input and raises an exception.
        m_reader = ElementReaderFactory.Create(stream, "workbook");

        if (m_reader == null)
        {
            throw new Exception("Cannot read the workbook.");
        }

        // A self-closing workbook leaves the model unchanged.
        if (m_reader.IsEmptyElement)
        {
            m_reader.Skip();
            return;
        }

        m_reader.Read();

        if (!ReaderHelper.SkipWhitespaces(m_reader))
        {
            return;
        }

        m_reader.Read();

        while (ReaderHelper.SkipWhitespaces(m_reader))
        {
            // Lower-casing makes tag matching case-insensitive here, so "Worksheet" and
            // "WORKSHEET" both match.
            string name = m_reader.LocalName.ToLower();
            switch (name)
            {
                case "names":
                    {
                        InitNames();
                        break;
                    }
                case "worksheet":
                    {
                        WorksheetReader sheetReader = new WorksheetReader(m_model, true);
                        sheetReader.Read(m_reader);
                        break;
                    }
                case "chart":
                    {
                        ChartReader chartReader = new ChartReader(m_model);
                        chartReader.Read(m_reader);
                        break;
                    }
                case "styles":
                    {
                        StyleReader styleReader = new StyleReader(m_model);
                        styleReader.Read(m_reader);
                        break;
                    }
                default:
                    {
                        // Skip moves past the whole element, so the loop still advances on unknown
                        // tags.
                        m_reader.Skip();
                        break;
                    }
            }
        }
    }
    #endregion

    #region InitNames
    private void InitNames()
    {
        if (m_reader.IsEmptyElement)
        {
            m_reader.Skip();
            return;
        }

        m_reader.Read();

        while (ReaderHelper.SkipWhitespaces(m_reader))
        {
            // Unlike the top-level switch, this comparison is case-sensitive.
            if (m_reader.LocalName == "namedrange")
            {
                InitNamedRange();
            }
            else
            {
                m_reader.Skip();
            }
        }
    }
    #endregion

    #region InitNamedRange
    private void InitNamedRange()
    {
        string key = null;
        string value = null;

        if (m_reader.HasAttributes)
        {
            // If an attribute repeats, its last value wins.
            while (m_reader.MoveToNextAttribute())
            {
                switch (m_reader.LocalName)
                {
                    case "name":
                        {
                            key = m_reader.Value;
                            break;
                        }
                    case "refersto":
                        {
                            value = m_reader.Value;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        // Duplicate names keep the first definition. Two namedrange elements with name="A" store
        // only the first refersto, which may be null if that attribute was missing.
        if (key != null && m_model.NamedRanges[key] == null)
        {
            m_model.NamedRanges.Add(key, value);
        }

        m_reader.Skip();
    }
    #endregion
    #endregion
}
