/*
 * Picks one format fragment for a value by testing it against a parallel array of rules, then lets
 * that fragment build the result. Integers, doubles and dates (dates after conversion to a number
 * by the base class) go through the numeric rule test, while booleans, strings and other types use
 * the type-aware rule test. The first rule that accepts the value selects the fragment at the same
 * index in items. When no rule matches, the fallback fragment is used, and with no fallback a Text
 * result made from sp_NativeStrings.aemj is written into the inherited eub object.
 */
using System;
using System.Text;

    internal class CompositeFormatter : AsciiMatcher
    {
        /// <summary>
        /// Tried in order; filters[i] guards items[i], so filters must have at least items.Length
        /// entries or the lookups throw.
        /// </summary>
        private Fragment[] items;
        private FormatRule[] filters;
        /// <summary>
        /// Used when no rule matches; may be null.
        /// </summary>
        private Fragment fallback;

        internal CompositeFormatter(FormatContext context, Fragment[] fragments, FormatRule[] rules, Fragment otherwise)
                    : base(context, "")
        {
            items = fragments;
            filters = rules;
            fallback = otherwise;
        }

        protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal FormatRule[] Filters()
        {
            return filters;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Fragment[] Items()
        {
            return items;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Fragment Fallback()
        {
            return fallback;
        }

        /// <summary>
        /// Zero stays zero, and with fewer than two items the value comes back unchanged. Otherwise
        /// a positive value uses items[0] and a negative one items[1], and only Number, Percent or
        /// Scientific fragments change it through iek; for example -3 with a Percent fragment in
        /// items[1] returns iek(-3).
        /// </summary>
        internal double ScaleValue(double value)
        {
            if (value == 0.0)
            {
                return 0.0;
            }

            if (items.Length < 2)
            {
                return value;
            }

            Fragment fragment = (value > 0.0) ? items[0] : items[1];
            switch (fragment.__nb17ef6d19c7a5b1ee83b907c())
            {
                case CellValueKind.Number:
                case CellValueKind.Percent:
                case CellValueKind.Scientific:
                    return ((NumberFormatter)fragment).iek(value);
                default:
                    return value;
            }
        }

        public override FormatResult __n5feceb66ffc86f38d952786c(DateInfo info, TypeCode typeCode, object value)
        {
            switch (typeCode)
            {
                case TypeCode.Int32:
                    return FormatNumber(info, (double)(int)value);
                case TypeCode.Double:
                    return FormatNumber(info, (double)value);
                case TypeCode.DateTime:
                    return FormatDate(info, (DateTime)value);
                case TypeCode.String:
                    // Strings accepted by NameValidator.aemm skip the rules and come back as Text
                    // holding the string itself; rejected strings fall through to Resolve.
                    if (NameValidator.aemm((string)value))
                    {
                        eub.adfm();
                        eub.adfn(CellValueKind.Text, value.ToString());
                        return eub;
                    }
                    break;
            }

            Fragment fragment = Resolve(info, typeCode, value);
            if (fragment != null)
            {
                // With three items plus a fallback, a Text fragment is formatted through
                // FormatValueCore with its flag set instead of by its own method.
                if (items.Length == 3 && fallback != null && fragment.__nb17ef6d19c7a5b1ee83b907c() == CellValueKind.Text)
                {
                    return ((CompositeFormat)fragment).FormatValueCore(info, typeCode, value, true);
                }

                return fragment.__n5feceb66ffc86f38d952786c(info, typeCode, value);
            }

            return FormatEmpty();
        }

        /// <summary>
        /// Returns the first fragment whose rule accepts the number, or fallback; info is not read.
        /// </summary>
        internal Fragment Resolve(DateInfo info, double value)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (filters[i].etw(value))
                {
                    return items[i];
                }
            }

            return fallback;
        }

        internal Fragment Resolve(DateInfo info, DateTime value)
        {
            // Converting through the base class lets dates be matched by the same numeric rules as
            // numbers.
            double d = base.__n5feceb66ffc86f38d952786c(value);
            for (int i = 0; i < items.Length; i++)
            {
                if (filters[i].etw(d))
                {
                    return items[i];
                }
            }

            return fallback;
        }

        internal Fragment Resolve(DateInfo info, TypeCode typeCode, object value)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.String:
                    {
                        // For booleans and strings a non-null fallback is returned at once, so the
                        // rules are tested only when fallback is null, and a miss then returns
                        // null.
                        if (fallback != null)
                        {
                            return fallback;
                        }

                        for (int i = 0; i < items.Length; i++)
                        {
                            if (filters[i].etw(typeCode, value, TemplateHelper.adge().mlv()))
                            {
                                return items[i];
                            }
                        }

                        return fallback;
                    }
                case TypeCode.Int32:
                    return Resolve(info, (double)(int)value);
                case TypeCode.Double:
                    return Resolve(info, (double)value);
                case TypeCode.DateTime:
                    return Resolve(info, (DateTime)value);
            }

            // Type codes not listed above use the type-aware rule test.
            for (int j = 0; j < items.Length; j++)
            {
                if (filters[j].etw(typeCode, value, TemplateHelper.adge().mlv()))
                {
                    return items[j];
                }
            }

            return fallback;
        }

        /// <summary>
        /// Text fragments go through FormatValueCore with the flag set; all other kinds use their
        /// own formatting method.
        /// </summary>
        private FormatResult FormatWith(Fragment fragment, DateInfo info, TypeCode typeCode, object value)
        {
            if (fragment.__nb17ef6d19c7a5b1ee83b907c() == CellValueKind.Text)
            {
                return ((CompositeFormat)fragment).FormatValueCore(info, typeCode, value, true);
            }

            return fragment.__n5feceb66ffc86f38d952786c(info, typeCode, value);
        }

        private FormatResult FormatDate(DateInfo info, DateTime value)
        {
            // The date is matched by its numeric form; a DateTime fragment receives both the date
            // and that number, any other kind receives the number as a Double.
            double num = base.__n5feceb66ffc86f38d952786c(value);
            Fragment fragment = Resolve(info, num);
            if (fragment != null)
            {
                if (fragment.__nb17ef6d19c7a5b1ee83b907c() == CellValueKind.DateTime)
                {
                    return ((DateTimeFormatter)fragment).__n5feceb66ffc86f38d952786c(info, value, num, true);
                }

                return FormatWith(fragment, info, TypeCode.Double, num);
            }

            return FormatEmpty();
        }

        private FormatResult FormatNumber(DateInfo info, double value)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (filters[i].etw(value))
                {
                    // A matched section gets the absolute value: -5 accepted by the second rule is
                    // formatted as 5. The fallback below receives the value with its sign.
                    return FormatWith(items[i], info, TypeCode.Double, (value >= 0.0) ? value : (0.0 - value));
                }
            }

            if (fallback != null)
            {
                return FormatWith(fallback, info, TypeCode.Double, value);
            }

            return FormatEmpty();
        }

        /// <summary>
        /// Writes into and returns the inherited eub instance, so successive results share one
        /// object.
        /// </summary>
        private FormatResult FormatEmpty()
        {
            eub.adfm();
            eub.adfn(CellValueKind.Text, sp_NativeStrings.aemj);
            return eub;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override CellValueKind __nef2d127de37b942baad06145()
        {
            return CellValueKind.Conditional;
        }

        /// <summary>
        /// Passes the visitor to every item in order, then to the fallback if present.
        /// </summary>
        public override void __n5feceb66ffc86f38d952786c(Visitor visitor)
        {
            Fragment[] array = items;
            foreach (Fragment fragment in array)
            {
                fragment.__n4523540f1504cd17100c4835(visitor);
            }

            if (fallback != null)
            {
                fallback.__n4523540f1504cd17100c4835(visitor);
            }
        }
    }
