/*
 * Checks the integer at index 1 of a CellStorage built from a SheetSource against an expected
 * value, a value it must not equal, or a CellPredicate. Each Expect method throws an Exception
 * when its check fails, with the cell at index 1 appended to the message, and calls Commit only
 * when the check passes, so a failed check never reaches Commit.
 */
using System;

namespace Spire.Spreadsheet.Forms
{
    internal abstract class CellAccessor
    {
        private CellStorage storage;
        protected CellContext context;

        public CellAccessor(SheetSource source)
        {
            storage = new CellStorage(source);
        }

        public void Commit()
        {
            storage.ᜃ();
        }

        public int GetValue(int index)
        {
            return storage.ᜀ(index);
        }

        public CellValue GetCell(int index)
        {
            return storage.ᜁ(index);
        }

        public void ExpectValue(int value)
        {
            int num = 4;
            if (GetValue(1) != value)
            {
                throw new Exception("" + HeaderClickEventHandler.b("", num) + GetCell(1));
            }
            Commit();
        }

        /// <summary>
        /// The predicate receives the integer from GetValue(1), not the CellValue; GetCell(1) is
        /// read only to build the failure message.
        /// </summary>
        public void ExpectMatch(CellPredicate predicate)
        {
            int num = 11;
            if (!predicate.ᜀ(GetValue(1)))
            {
                throw new Exception("" + HeaderClickEventHandler.b("", num) + GetCell(1));
            }
            Commit();
        }

        public void ExpectNotValue(int value)
        {
            int num = 5;
            if (GetValue(1) == value)
            {
                throw new Exception("" + HeaderClickEventHandler.b("", num) + GetCell(1));
            }
            Commit();
        }

        public CellContext GetContext()
        {
            return context;
        }
    }
}
