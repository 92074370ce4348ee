/*
 * Builds a 5-byte payload for a record with type code 370: Tag as four bytes, then one code byte
 * that MapHeaderKind picks from the payload's ErrorValue.
 */
using System;

internal class RecordHeaderWriter : TaggedPayload 
	{
		internal RecordHeaderWriter()
		{
			typeCode = 370;
		}

        internal void WriteHeader( DynamicValue alrun )
        {
            payload = new byte[5];

            // BitConverter writes the bytes in the machine's byte order.
            Array.Copy( BitConverter.GetBytes( alrun.Tag ), 0, payload, 0, 4 );
            byte caTbl = MapHeaderKind( (ErrorValue)alrun.Payload );
            payload[ 4 ] = caTbl;
        }

        /// <summary>
        /// Any ErrorValue not listed maps to 0.
        /// </summary>
        internal static byte MapHeaderKind( ErrorValue categoryTable)
        {
            switch ( categoryTable )
            {
                case ErrorValue.Columns :
                    return 0x7;
                case ErrorValue.Rows :
                    return 42;
                case ErrorValue.Page :
                    return 0x1D;
                case ErrorValue.Data :
                    return 0x17;
                case ErrorValue.Hidden :
                    return 0x24;
                case ErrorValue.Formats :
                    return 15;
                default :
                    return 0;
            }
        }
    }
