/*
 * Wraps one pivot item record (a PivotItem2) in a public object whose properties read and write
 * that record's flags and caption. A PivotItem is created against its owning PivotItemCollection.
 * It becomes usable only once its itemData is attached, either through Bind or directly by the
 * collection's GetItemAt. Most properties forward to paired getter and setter methods on the
 * record, while ItemType turns a stored bit value into an item kind and back.
 */
namespace MellaRio.Core.Spreadsheet.PivotTables
{
    using MellaRio.Core.Spreadsheet.PivotTables.Enums;
    using System;

    public class PivotItem
    {
        /// <summary>
        /// The backing record stays null until Bind runs or the collection assigns it. Every
        /// property except Parent dereferences it, so reading them earlier throws
        /// NullReferenceException.
        /// </summary>
        internal PivotItem2 itemData;
        /// <summary>
        /// Set once in the constructor and never null afterwards, because the constructor throws
        /// otherwise.
        /// </summary>
        internal PivotItemCollection owner;

        /// <summary>
        /// Takes object rather than the collection type, and rejects any argument that is not a
        /// PivotItemCollection, including null, with ArgumentException.
        /// </summary>
        public PivotItem(object parent)
        {
            owner = parent as PivotItemCollection;
            if (this.owner == null)
            {
                throw new ArgumentException("parent type is error");
            }
        }

        internal PivotItemCollection Parent
        {
            get
            {
                return owner;
            }
        }

        public bool HasChildItems
        {
            get
            {
                return itemData.bool_0;
            }
            set
            {
                itemData.bool_0=value;
            }
        }

        public bool IsExpaned
        {
            get
            {
                return itemData.bool_1;
            }
            set
            {
                itemData.bool_1 = value;
            }
        }

        public bool DrillAcross
        {
            get
            {
                return this.itemData.method_21();
            }
            set
            {
                this.itemData.method_22(value);
            }
        }

        public bool IsCalculatedItem
        {
            get
            {
                return this.itemData.method_6();
            }
            set
            {
                this.itemData.method_7(value);
            }
        }

        public bool IsHidden
        { 
            get
            {
                return this.itemData.method_1();
            }
            set
            {
                this.itemData.method_2(value);
            }
        }

        public bool IsMissing
        { 
            get
            {
                return this.itemData.method_8();
            }
            set
            {
                this.itemData.method_9(value);
            }
        }

        /// <summary>
        /// Read-only here. AddUniqueItem writes a new item's caption into the record's string_0
        /// rather than through this property.
        /// </summary>
        public string UserCaption
        {
            get
            {
                return this.itemData.method_17();
            }
        }

        public bool IsChar
        { 
            get
            {
                return this.itemData.bool_2;
            }
            set
            {
                this.itemData.bool_2 = value;
            }
        }

        public bool IsHiddenDetails
        { 
            get
            {
                return this.itemData.method_4();
            }
            set
            {
                this.itemData.method_5(value);
            }
        }

        public PivotItemType ItemType
        {
            get
            {
                // The getter reads a nested field of the record, not the itemData.ushort_0 that
                // the setter writes.
                ushort num = this.itemData.class1614_0.class1614_0.class1653_0.ushort_0;
                PivotItemKind kind = PivotItemKind.Data;
                // Only the twelve single-bit values listed map to a named kind, so 0x40 gives
                // Page. Zero or any combined value such as 3 falls through and stays Data.
                switch (num)
                {
                    case 1:
                        kind = PivotItemKind.Default;
                        break;

                    case 2:
                        kind = PivotItemKind.Sum;
                        break;

                    case 4:
                        kind = PivotItemKind.CountA;
                        break;

                    case 8:
                        kind = PivotItemKind.Count;
                        break;

                    case 0x10:
                        kind = PivotItemKind.Blank;
                        break;

                    case 0x20:
                        kind = PivotItemKind.Grand;
                        break;

                    case 0x40:
                        kind = PivotItemKind.Page;
                        break;

                    case 0x80:
                        kind = PivotItemKind.Product;
                        break;

                    case 0x100:
                        kind = PivotItemKind.OtherField;
                        break;

                    case 0x200:
                        kind = PivotItemKind.StdDev;
                        break;

                    case 0x400:
                        kind = PivotItemKind.StdDevP;
                        break;

                    case 0x800:
                        kind = PivotItemKind.Var;
                        break;
                }
                // The internal kind is converted to the public PivotItemType through
                // ChartEnumMapper, so the result depends on that mapping.
                return ChartEnumMapper.smethod_180(kind);
            }
            set
            {
                // Converts the public type back with smethod_181 and stores it in two places: the
                // record's own ushort_0, and its class1614_0 member through method_28 with true.
                this.itemData.ushort_0 = (ushort) ChartEnumMapper.smethod_181(value);
                this.itemData.class1614_0.method_28(ChartEnumMapper.smethod_181(value), true);
            }
        }

        internal void Bind(object converter)
        {
            // Accepts only a PivotItem2; any other argument, including null, throws and leaves a
            // previously bound record in place.
            PivotItem2 data = converter as PivotItem2;
            if (data == null)
            {
                throw new ArgumentException("converter type is error");
            }
            this.itemData = data;
        }
    }
}
