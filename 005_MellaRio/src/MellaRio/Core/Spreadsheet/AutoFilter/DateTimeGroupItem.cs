/*
 * Wraps a DateTimeCondition that describes a date/time group used by an auto-filter, exposing its
 * grouping precision and each date and time part as int properties. The public parameterless
 * constructor starts from an empty condition. The parameterized constructor converts the grouping
 * type with AutoFilterEnumMapper and builds the condition from all six parts. IsInRange tests only
 * a range's first cell and MatchesValue tests a raw value, both by delegating to the condition.
 */
using System;

namespace MellaRio.Core.Spreadsheet.AutoFilter
{
    public class DateTimeGroupItem
    {
        internal void CopyFrom(DateTimeGroupItem dateTimeGroupItem)
        {
            this.groupCore.CopyFrom(dateTimeGroupItem.groupCore);
        }

        internal DateTimeCondition groupCore = new DateTimeCondition();

        public DateTimeGroupItem()
        {
        }

        /// <summary>
        /// Wraps the given condition directly, as used when reading existing filter data.
        /// </summary>
        internal DateTimeGroupItem(DateTimeCondition item)
        {
            this.groupCore = item;
        }

        internal bool IsInRange(CellRange cell)
        {
            return this.groupCore.MatchesCell(cell.FirstCell);
        }

        internal bool MatchesValue(object value)
        {
            return this.groupCore.MatchesDateTime(value);
        }

        /// <summary>
        /// Returns whatever DateTime the condition builds from its stored parts.
        /// </summary>
        public DateTime MinValue
        {
            get
            {
                return this.groupCore.AsDateTime();
            }
        }

        public DateTimeGroupItem(DateTimeGroupingType type, int year, int month, int day, int hour, int minute, int second)
        {
            DateGroupingMode datetype = AutoFilterEnumMapper.ToDateGroupingMode(type);
            this.groupCore = new DateTimeCondition(datetype,year,month,day,hour,minute,second);
            
        }
        public DateTimeGroupingType DateTimeGroupingType
        {
            get
            {
                return AutoFilterEnumMapper.ToDateTimeGroupingType(this.groupCore.Precision());
            }

            set
            {
                DateGroupingMode type = AutoFilterEnumMapper.ToDateGroupingMode(value);
                this.groupCore.Precision(type);
            }
        }

        public int Year
        {
            get
            {
                return this.groupCore.Year();
            }
            set
            {
                // The int is narrowed to ushort without a range check; in an unchecked context
                // 70000 becomes 4464.
                this.groupCore.Year((ushort)value);
            }
        }

        public int Month
        {
            get
            {
                return this.groupCore.Month();
            }
            set
            {
                // Narrowed to byte, as are Day, Hour, Minute and Second below; in an unchecked
                // context 300 becomes 44, and negative values wrap too, with -1 becoming 255.
                this.groupCore.Month((byte)value);
            }
        }

        public int Day
        {
            get
            {
                return this.groupCore.Day();
            }
            set
            {
                this.groupCore.Day((byte)value);
            }
        }

        public int Hour
        {
            get
            {
                return this.groupCore.Hour();
            }
            set
            {
                this.groupCore.Hour((byte)value);
            }
        }

        public int Minute
        {
            get
            {
                return this.groupCore.Minute();
            }
            set
            {
                this.groupCore.Minute((byte)value);
            }
        }

        public int Second
        {
            get
            {
                return this.groupCore.Second();
            }
            set
            {
                this.groupCore.Second((byte)value);
            }
        }
    }
}
