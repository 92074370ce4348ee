/*
 * Holds position, length, marker, phase, tag, text and caption values, together with a
 * SheetRangeModel that the constructor creates for the sheet and binds to this instance. Most
 * accessors only read or write their own field. Text and Caption instead inspect the first entry
 * of the model's format store and, for a Values or Options entry, read or write the model's data.
 * Each of their setters also stores the string in a field, which the getters return when the
 * cursor field is null or the entry kind is not handled.
 */
namespace MellaRio
{
    internal class SheetCursor
    {
        internal int position;
        internal RowNode parent;
        internal int extra;
        internal int length;
        internal int marker;
        internal SheetRangeModel cursor;
        internal string text;
        internal string caption;
        internal int phase;
        internal string tag;

        internal SheetCursor(Worksheet2 sheet)
        {
            // Marker and Phase report -1 until they are set, while the other integer fields keep
            // their default of zero.
            marker = -1;
            phase = -1;
            // The model receives both the sheet and this instance, so it is tied to this cursor
            // from the moment of construction.
            cursor = new SheetRangeModel(sheet, this);
            cursor.agso("SERIES");
        }

        public SheetRangeModel Cursor()
        {
            return cursor;
        }

        public RowNode Parent()
        {
            return parent;
        }

        public int Position()
        {
            return position;
        }

        /// <summary>
        /// For a Values entry the result is the first rule value as a string. For an Options entry
        /// it is the label that CodeTranslator.GetAltLabel gives for the options' Order. For any
        /// other kind the cached text field is returned.
        /// </summary>
        public string Text()
        {
            SheetRangeModel model = Cursor();
            if (model == null)
            {
                return text;
            }
            CellList list = model.FormatStore();
            // The format store must hold at least one entry, because the result is used without a
            // null check.
            CellEntry4 entry = list.ariz(0);
            ChartType kind = entry.arjm();
            if (kind == ChartType.Values)
            {
                RuleCollection2 rules = (RuleCollection2)entry.arjl();
                CellValue5 value = rules.rsx(0);
                return value.khn().ToString();
            }
            if (kind != ChartType.Options)
            {
                return text;
            }
            SheetOptions options = (SheetOptions)entry.arjl();
            return CodeTranslator.GetAltLabel(options.Order());
        }

        /// <summary>
        /// The setter writes through to the model according to the entry kind, then always updates
        /// the cached field. After a set, the getter therefore returns that string even when there
        /// is no model or the kind is neither Values nor Options.
        /// </summary>
        public void Text(string value)
        {
            SheetRangeModel model = Cursor();
            if (model != null)
            {
                CellList list = model.FormatStore();
                CellEntry4 entry = list.ariz(0);
                ChartType kind = entry.arjm();
                if (kind == ChartType.Values)
                {
                    RuleCollection2 rules = (RuleCollection2)entry.arjl();
                    CellValue5 cellValue = rules.rsx(0);
                    cellValue.khn((object)value);
                }
                else if (kind == ChartType.Options)
                {
                    SheetOptions options = (SheetOptions)entry.arjl();
                    // The string is passed through CodeTranslator.anin before it is stored as the
                    // options' Order.
                    options.Order(CodeTranslator.anin(value));
                }
            }
            text = value;
        }

        /// <summary>
        /// Only a Values entry with at least two rules supplies the caption, taken from index 1.
        /// With a single rule, or any other kind, the cached caption is returned.
        /// </summary>
        public string Caption()
        {
            SheetRangeModel model = Cursor();
            if (model == null)
            {
                return caption;
            }
            CellList list = model.FormatStore();
            CellEntry4 entry = list.ariz(0);
            ChartType kind = entry.arjm();
            if (kind != ChartType.Values)
            {
                return caption;
            }
            RuleCollection2 rules = (RuleCollection2)entry.arjl();
            if (rules.Count <= 1)
            {
                return caption;
            }
            CellValue5 value = rules.rsx(1);
            return value.khn().ToString();
        }

        /// <summary>
        /// For a Values entry with only one rule nothing is written to the model, and only the
        /// cached field changes. For an Options entry the Order is set exactly as Text(string) sets
        /// it, so both setters write the same Order.
        /// </summary>
        public void Caption(string value)
        {
            SheetRangeModel model = Cursor();
            if (model != null)
            {
                CellList list = model.FormatStore();
                CellEntry4 entry = list.ariz(0);
                ChartType kind = entry.arjm();
                if (kind == ChartType.Values)
                {
                    RuleCollection2 rules = (RuleCollection2)entry.arjl();
                    if (rules.Count > 1)
                    {
                        CellValue5 cellValue = rules.rsx(1);
                        cellValue.khn((object)value);
                    }
                }
                else if (kind == ChartType.Options)
                {
                    SheetOptions options = (SheetOptions)entry.arjl();
                    options.Order(CodeTranslator.anin(value));
                }
            }
            caption = value;
        }

        public int Length()
        {
            return length;
        }

        public void Length(int value)
        {
            length = value;
        }

        public int Phase()
        {
            return phase;
        }

        public void Phase(int value)
        {
            phase = value;
        }

        public string Tag()
        {
            return tag;
        }

        public void Tag(string value)
        {
            tag = value;
        }

        public int Marker()
        {
            return marker;
        }

        public void Marker(int value)
        {
            marker = value;
        }
    }
}
