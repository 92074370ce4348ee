/*
 * Reads radio-button shapes from spreadsheet XML. ParseShapeType skips the element and has the
 * collection's application implementation create the radio button. ParseXMLProperty handles one
 * element per call, matching its local name against decoded tag names to set check state, linked
 * cell, first-button flag or 3D shading. AddShape registers the shape with the base class and with
 * the worksheet's option-button collection.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

internal class RadioButtonShapeParser : ShapeParserBase
{
    #region Methods

    public override XlsShape ParseShapeType( XmlReader Reader, ShapeCollectionBase ShapeCol )
    {
        if ( Reader == null )
            throw new ArgumentNullException("Reader");

        if ( ShapeCol == null )
            throw new ArgumentNullException("ShapeCol");

        // Skip consumes the whole element, so none of its content is read here.
        Reader.Skip();

        return ( XlsShape )( ShapeCol.AppImplementation.RadioButton( ShapeCol as ShapeCollection ) );
    }

    protected override void ParseXMLProperty( XmlReader Reader, TextBoxShapeBase Shape )
    {
        if ( Reader == null )
            throw new ArgumentNullException("Reader");

        if ( Shape == null )
            throw new ArgumentNullException("Shape");

        RadioButton radio = null;
        string tagName = null;

        // Non-element nodes are skipped so the reader still advances.
        if ( Reader.NodeType != XmlNodeType.Element )
        {
            Reader.Skip();
            return;
        }

        radio = Shape as RadioButton;
        // Reset to true on every element read; only the fourth tag below clears it.
        radio.Display3DShading = true;

        if ( (tagName = Reader.LocalName) != null )
        {
            if ( tagName == RecordTableEnumerator.DecodeString( "/1/\u001a-", 10 ) )
            {
                // The integer content is cast straight to CheckState; reading the content also
                // moves past the element.
                radio.CheckState = (CheckState)Reader.ReadElementContentAsInt();
                return;
            }
            else if ( tagName == RecordTableEnumerator.DecodeString( "\b\u0018\u0007\u0015\r\f\u0018\u0010D\u0018\n\u0010\t\u0018", 10 ) )
            {
                MellaRio.Core.IWorksheet workSheet = radio.Worksheet as MellaRio.Core.IWorksheet;
                // The text content is used as a cell reference into the shape's worksheet.
                radio.LinkedCell = workSheet[Reader.ReadElementContentAsString()];
                return;
            }
            else if ( tagName == RecordTableEnumerator.DecodeString( "\u001a\u001b\u001d\u0018/\u0016\u001e\f\u0017", 10 ) )
            {
                // Flag element: only its presence matters, so its content is skipped.
                radio.IsFirstButton = true;
                Reader.Skip();
                return;
            }
            else if ( tagName == RecordTableEnumerator.DecodeString( "\n \f\u0002\u0005\u0006", 10 ) )
            {
                radio.Display3DShading = false;
                Reader.Skip();
                return;
            }
        }

        // Unmatched names are skipped to keep the reader moving.
        Reader.Skip();
    }

    protected override void AddShape( TextBoxShapeBase shape )
    {
        if ( shape == null )
            throw new ArgumentNullException("shape");

        base.AddShape( shape );

        XlsWorksheet sheet = (XlsWorksheet)shape.Worksheet;
        sheet.TypedOptionButtons.AddRadioButton( shape as IRadioButton );
    }
    #endregion
}
