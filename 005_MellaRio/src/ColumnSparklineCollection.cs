/*
 * Holds four VersionPart values (major, minor, build, revision), each a text paired with a
 * ColorChoice, and derives a width in EMU from major's text and the workbook theme. The
 * constructor picks one of two preset sets of parts based on the ProcessState kind. CopyFrom
 * copies into parts that already exist, so both objects must be fully constructed before it runs.
 * workbookPart is read only by GetWidthInEmu and may be null; that method then falls back to fixed
 * widths.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Lists;
using MellaRio;
using spire.license;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Subtotal;
using MellaRio.Core.MetaData;
using MellaRio.Core.Carto;
using MellaRio.Core.Excel;
using MellaRio.Core.OleLink;
using MellaRio.Core.Formulas;
using MellaRio.Core.Coding;
using MellaRio.Core.Connections2007;
using MellaRio.Core.Security;
using MellaRio.Core.FormatParser;
using MellaRio.Core.IO;
using MellaRio.Core.QueryParser;
using MellaRio.Core.Spreadsheet.NamedRanges;
using MellaRio.Core.Spreadsheet.DHtml;
using MellaRio.Core.Localization;
using MellaRio.Core.RawRecord;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.HtmlExport;
using MellaRio.Core.Spreadsheet.Charts;


    internal class VersionInfo
    {
        internal VersionPart major;
        internal VersionPart minor;
        internal VersionPart build;
        internal VersionPart revision;
        internal Workbook2 workbookPart;
    
        /// <summary>
        /// The number TextUtil.smethod_93 gets from major's text is treated as a 1-based index into
        /// the theme list; zero means no width. If the theme entry at that index overrides its
        /// width, that width is scaled by 12700. Otherwise a fixed width is chosen from the index
        /// alone.
        /// </summary>
        internal int GetWidthInEmu(ChartObject shape)
        {
           int styleIndex = TextUtil.smethod_93(this.major.text);
           if (styleIndex == 0)
           {
               return 0;
           }
            // Each link of the theme chain is null-checked, and Count >= styleIndex keeps the
            // 1-based index inside the list. For example, index 2 needs at least two entries and
            // reads position 1.
            if (this.workbookPart != null && this.workbookPart.theme != null && this.workbookPart.theme.class2814_0 != null && this.workbookPart.theme.class2814_0.arrayList_1 != null && this.workbookPart.theme.class2814_0.arrayList_1.Count >= styleIndex)
            {
                FillFormat2 lineFormat = (FillFormat2)this.workbookPart.theme.class2814_0.arrayList_1[styleIndex - 1];
                if (lineFormat.HasWidthOverride())
                {
                    // A width of 1.5 gives 1.5 * 12700 = 19050; the cast to int drops any
                    // fraction.
                    return (int)(lineFormat.GetWidth() * 12700);
                }
            }
            // Fallback when there is no theme entry or no override: any index above 1 gives 25400
            // (twice 12700), and index 1 gives 9525 (three quarters of 12700).
            if (styleIndex > 1)
            {
                return 25400;
            }
            return 9525;
        }
    
        internal bool useDefaultWidth = true;
    
        internal VersionInfo(ProcessState kind, Workbook2 workbook)
        {
            workbookPart = workbook;
    
            int kindValue = (int)kind;
            // Kinds 19, 20 and 32, plus the numeric ranges 85–88 and 185–186, get major "1" and
            // build "0" with no color modifier. Every other kind gets major "2", build "1" and a
            // const_1 modifier of 50000 on major. Minor is always "minor" with level 1; the other
            // parts use level 4.
            if (kind == ProcessState.Code19 || kind == ProcessState.Code20 || kind == ProcessState.Code32 || (kindValue >= 85 && kindValue <= 88) || (kindValue >= 185 && kindValue <= 186))
            {
                this.major = new VersionPart("1");
                this.major.attributes.method_16(ThicknessLevel.Code4, 4);
                this.build = new VersionPart("0");
                this.build.attributes.method_16(ThicknessLevel.Code4, 4);
                this.revision = new VersionPart("0");
                this.revision.attributes.method_16(ThicknessLevel.Code4, 4);
                this.minor = new VersionPart("minor");
                this.minor.attributes.method_16(ThicknessLevel.Code4, 1);
                return;
            }
            this.major = new VersionPart("2");
            this.major.attributes.method_16(ThicknessLevel.Code4, 4);
            this.major.attributes.method_28().method_0(new ColorModifier(ColorModifierKind.const_1, 50000));
            this.build = new VersionPart("1");
            this.build.attributes.method_16(ThicknessLevel.Code4, 4);
            this.revision = new VersionPart("0");
            this.revision.attributes.method_16(ThicknessLevel.Code4, 4);
            this.minor = new VersionPart("minor");
            this.minor.attributes.method_16(ThicknessLevel.Code4, 1);
        }
    
        internal void CopyFrom(VersionInfo source)
        {
            this.major.CopyFrom(source.major);
            this.minor.CopyFrom(source.minor);
            this.build.CopyFrom(source.build);
            this.revision.CopyFrom(source.revision);
        }
    }
    
   

    /// <summary>
    /// A text value paired with its own ColorChoice. The constructor always creates a new
    /// ColorChoice with true.
    /// </summary>
    internal class VersionPart
    {
        internal string text;
        internal ColorChoice attributes;
    
        internal VersionPart(string value)
        {
            this.text = value;
            this.attributes = new ColorChoice(true);
        }
    
        /// <summary>
        /// attributes is updated in place through method_30, not reassigned, so this part keeps its
        /// own ColorChoice instance.
        /// </summary>
        internal void CopyFrom(VersionPart source)
        {
            this.text = source.text;
            this.attributes.method_30(source.attributes);
        }
    }
