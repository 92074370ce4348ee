/*
 * Rewrites the formula text in every worksheet according to an edit given by text, action,
 * direction, row and column, and turns a key code into the character it would type.
 * CollectFormulaEntries walks each sheet's cells and hands each formula to
 * calcEngine.EvaluateWithResolver along with a per-sheet SheetEdit. It writes the returned text
 * back into the cell and returns the cells whose text changed. KeyToChar uses the modifier bits in
 * a Keys value, plus the caps state read through KeyState, to pick a character.
 */
namespace Spire.Spreadsheet.Forms
{
    using System.Collections;
    using System.Windows.Forms;

    public partial class Spreadsheet : UserControl
    {
        /// <summary>
        /// Changes cells in place and returns one SheetReference per formula whose text changed,
        /// holding the cell, its old formula text and the new text, in sheet order and then
        /// GetCells order. Formulas that evaluate to null are left untouched and are not reported.
        /// </summary>
        internal ArrayList CollectFormulaEntries(string text, SheetEdit.ActionType action, SheetEdit.DirectionType direction, int row, int column)
        {
            // One resolver instance is shared by every sheet and cell in the pass.
            CellReferenceResolver resolver = new CellReferenceResolver();
            SheetEdit e;
            object result = null;

            ArrayList entries = new ArrayList();

            foreach (Worksheet2 sheet in this.Worksheets.sheets)
            {

                // A fresh SheetEdit is built for each sheet, so the evaluator knows which sheet
                // the formula being rewritten belongs to.
                e = new SheetEdit(sheet.GetName(), text, action, direction, row, column);

                foreach (SheetCell cell in sheet.GetCells())
                {
                    if (cell.IsFormula())
                    {
                        // The result is treated as the rewritten formula text, not as a computed
                        // cell value, since it is stored back with SetFormulaText below.
                        result = calcEngine.EvaluateWithResolver(cell.GetFormulaText(), resolver,
                                            e);

                        if (result != null)
                        {
                            // The comparison ignores case, so a result that differs from the old
                            // text only in letter case, such as "=sum(A1)" against "=SUM(A1)", is
                            // not reported as a change.
                            if (cell.GetFormulaText().ToUpper() != ("" + result.ToString()).ToUpper())
                            {
                                SheetReference entry = new SheetReference(cell, cell.GetFormulaText(), result.ToString());
                                entries.Add(entry);
                            }
                            // This runs even when the text is unchanged apart from case, so the
                            // stored text always takes the evaluator's spelling.
                            cell.SetFormulaText("" + result.ToString());
                        }
                    }
                }
            }

            // An empty list means no formula changed, and also covers a workbook with no sheets or
            // no formula cells.
            return entries;

        }
        /// <summary>
        /// Starts from the raw key code as a character and replaces it wherever a rule below
        /// matches. Keys that match no rule, such as unshifted digits, come back as their key code
        /// character, which for D0 to D9 is already '0' to '9'.
        /// </summary>
        private char KeyToChar(Keys key)
        {
            KeyEventArgs keyArgs = new KeyEventArgs(key);
            char result = (char)keyArgs.KeyValue;
            bool shift = (keyArgs.Shift);
            bool alt = (keyArgs.Alt);
            // capsLock is true only when KeyState returns exactly 1.
            short capsState = KeyState(0x14);
            bool capsLock = (capsState == 1);
            

            // With Control or Alt held, no mapping is applied and the bare key code character is
            // returned.
            if (keyArgs.Control)
            {
                return result;
            }
            else if (alt)
            {
                return result;
            }

            // Key codes 65 to 90 are the letter keys, whose codes equal the uppercase ASCII
            // letters, so adding 32 gives the lowercase letter. Shift reverses the caps state:
            // with caps on and shift held, A (65) gives 97, 'a'.
            if ((int)keyArgs.KeyCode >= 65 && (int)keyArgs.KeyCode <= 90)
            {
                if (capsLock == true)
                {
                    if (shift == true)
                    {
                        result = (char)(keyArgs.KeyValue + 32);
                    }
                    else
                    {
                        result = (char)(keyArgs.KeyValue);
                    }
                }
                else
                {
                    if (shift == true)
                    {
                        result = (char)(keyArgs.KeyValue);
                    }
                    else
                    {
                        result = (char)(keyArgs.KeyValue + 32);
                    }
                }
                return result;
            }

            // Shifted top-row digits map to the symbols printed above them, as on a US keyboard:
            // Shift+D2 gives '@'.
            if (shift == true && (int)keyArgs.KeyCode >= 48 && (int)keyArgs.KeyCode <= 57)
            {
                Keys digitKey = keyArgs.KeyCode;
                switch (digitKey)
                {
                    case Keys.D0:
                        result = ')';
                        break;

                    case Keys.D1:
                        result = '!';
                        break;

                    case Keys.D2:
                        result = '@';
                        break;

                    case Keys.D3:
                        result = '#';
                        break;

                    case Keys.D4:
                        result = '$';
                        break;

                    case Keys.D5:
                        result = '%';
                        break;

                    case Keys.D6:
                        result = '^';
                        break;

                    case Keys.D7:
                        result = '&';
                        break;

                    case Keys.D8:
                        result = '*';
                        break;

                    case Keys.D9:
                        result = '(';
                        break;

                    default:
                        break;
                }
                return result;
            }

            // Numeric keypad codes do not equal the ASCII digits, so each keypad key is mapped to
            // the digit or operator it shows.
            Keys otherKey = keyArgs.KeyCode;
            switch (otherKey)
            {
                case Keys.NumPad0:
                    result = '0';
                    break;
                case Keys.NumPad1:
                    result = '1';
                    break;
                case Keys.NumPad2:
                    result = '2';
                    break;
                case Keys.NumPad3:
                    result = '3';
                    break;
                case Keys.NumPad4:
                    result = '4';
                    break;
                case Keys.NumPad5:
                    result = '5';
                    break;
                case Keys.NumPad6:
                    result = '6';
                    break;
                case Keys.NumPad7:
                    result = '7';
                    break;
                case Keys.NumPad8:
                    result = '8';
                    break;
                case Keys.NumPad9:
                    result = '9';
                    break;
                case Keys.Multiply:
                    result = '*';
                    break;
                case Keys.Add:
                    result = '+';
                    break;
                case Keys.Separator:
                    result = ',';
                    break;
                case Keys.Subtract:
                    result = '-';
                    break;
                case Keys.Decimal:
                    result = '.';
                    break;
                case Keys.Divide:
                    result = '/';
                    break;
            }

            // Keypad digits return at once. Keypad operators fall through, but no later case
            // matches them, so they keep the operator chosen above.
            if (keyArgs.KeyCode >= Keys.NumPad0 && keyArgs.KeyCode <= Keys.NumPad9)
            {
                return result;
            }
            // The OEM punctuation keys have codes outside the ASCII range, so each is mapped to
            // its unshifted or shifted character, again following a US layout.
            switch (keyArgs.KeyCode)
            {
                case Keys.OemSemicolon:
                    {
                        result = shift ? ':' : ';';
                        break;
                    }
                case Keys.Oemplus:
                    {
                        result = shift ? '+' : '=';
                        break;
                    }
                case Keys.Oemcomma:
                    {
                        result = shift ? '<' : ',';
                        break;
                    }
                case Keys.OemMinus:
                    {
                        result = shift ? '_' : '-';
                        break;
                    }
                case Keys.OemPeriod:
                    {
                        result = shift ? '>' : '.';
                        break;
                    }
                case Keys.OemQuestion:
                    {
                        result = shift ? '?' : '/';
                        break;
                    }
                case Keys.Oemtilde:
                    {
                        result = shift ? '~' : '`';
                        break;
                    }
                case Keys.OemOpenBrackets:
                    {
                        result = shift ? '{' : '[';
                        break;
                    }
                case Keys.OemPipe:
                    {
                        result = shift ? '|' : '\\';
                        break;
                    }
                case Keys.OemCloseBrackets:
                    {
                        result = shift ? '}' : ']';
                        break;
                    }
                case Keys.OemQuotes:
                    {
                        result = shift ? '"' : '\'';
                        break;
                    }
            }
            // Any key not matched by a case keeps its key code character.
            return result;
        }

    }
}
