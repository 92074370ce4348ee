/*
 * Writes the XML for one worksheet cell. WriteWorksheet drives the work: it first asks
 * HasVisibleItems whether any item carries a CellHyperlinkSet. It then emits one child element per
 * item of the cell's rich-text range that has its own set, followed by the cell's own set, all
 * inside one outer element. The per-item and cell-level branches share the same helpers, but they
 * pass different flags into WriteItem, and only the per-item branch calls WriteAnchor. Every
 * element and attribute name comes from a RecordTableEnumerator.b call. Every element a method
 * opens is closed before it returns, so the writer's nesting depth is left as found.
 */
using System.Xml;
using LanvoDex.Exporting.Xps.Schema;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Compression;
using MellaRio.Core.Parsing.Excel;
using MellaRio.Core.Parsing.Excel.Rtf;
using MellaRio.Core.RegularExpressions;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.HtmlRender;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Rendering;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.ShapesGroup;

internal partial class SheetXmlWriter2 {
       /// <summary>
       /// Emits two nested elements holding two numbers, each divided by 4000.0 before formatting:
       /// an rlb() of 8000 is written as the formatted value of 2.0.
       /// </summary>
       private void WriteAnchor(System.Xml.XmlTextWriter A_0, CellHyperlinkSet A_1, int A_2)
       {
              A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null);
              A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null);
              // The adjustment runs only when rku() is true and always before rlb() and rld() are
              // read for output, so the values written follow any update made here.
              if (A_1.rku())
              {
                     // rnu(false, false) is called on rjl() only when rkv() is false, and it comes
                     // before the two subtractions.
                     if (!A_1.rkv())
                     {
                            A_1.rjl().rnu(false, false);
                     }
                     // Each stored value is a difference of two getters on the same set, for
                     // example 500 - 120 gives 380.
                     A_1.rlc(A_1.__n4a44dc15364204a80fe80e90() - A_1.rkw());
                     A_1.rle(A_1.rju() - A_1.rkx());
              }
              WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), ValueFormatter.anfl(A_1.rlb() / 4000.0));
              WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), ValueFormatter.anfl(A_1.rld() / 4000.0));
              // Closes the inner element and then the outer one, in reverse order of opening.
              A_0.WriteEndElement();
              A_0.WriteEndElement();

       }

       /// <summary>
       /// Writes nothing at all when no item of the cell has a CellHyperlinkSet. Otherwise it opens
       /// one outer element, writes the per-item children and the cell-level part inside it, and
       /// closes that element at the end.
       /// </summary>
       private void WriteWorksheet(XmlTextWriter A_0, WorksheetCell A_1)
       {
              // A WorksheetCell is passed where HasVisibleItems takes a CellRange3, so the check
              // scans the cell's own items.
              if (!HasVisibleItems(A_1))
              {
                     return;
              }

              // tokenKind is read once and used by every colour conversion below, in both the
              // per-item branch and the cell-level branch.
              TokenKind2 tokenKind = A_1.auhz().aktm();
              // hyperlinks may be null. Each later use is guarded, and null selects the fallback
              // attribute written near the end.
              CellHyperlinkSet hyperlinks = A_1.PeekHyperlinks();
              A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null);
              if (A_1.PeekRichText() != null)
              {
                     CellRange3 items = A_1.RichText();
                     for (int intIndex = 0; intIndex < items.kfx(); intIndex++)
                     {
                            Cell3 item = items.kfv(intIndex);
                            // Items without a set are skipped. Items whose set hyperlinks.adzx
                            // reports for the cell-level set are also skipped, so that set is
                            // written only once, after the loop.
                            if (item.abdd() == null || (hyperlinks != null && hyperlinks.adzx(item.abdd())))
                            {
                                   continue;
                            }

                            CellHyperlinkSet link = item.abdd();
                            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null);
                            WriteAttributeElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueFormatter.anha(item.abcd));
                            // Short form: when adzy() is true or aeab() is false, the element gets
                            // only the attribute element and one string element. It is closed here
                            // and the next item starts, so no anchor, content, style or flags are
                            // written for it.
                            if (link.adzy() || !link.aeab())
                            {
                                   A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                                   A_0.WriteEndElement();
                                   continue;
                            }

                            // The anchor is written when rjx() is false or rku() is true, which
                            // covers every case except rjx() true with rku() false.
                            if (!link.rjx() || link.rku())
                            {
                                   WriteAnchor(A_0, link, 1);
                            }

                            // A non-empty aeal() takes priority, and then no content element is
                            // written. Otherwise content is written when there is no cell-level
                            // set, when aeap() differs from the cell-level one, when aeag() is
                            // non-zero, or when adzx() holds and aebq() is a Cell3.
                            if (link.aeal() != null && link.aeal().Length > 0)
                            {
                                   WriteValueNode(A_0, link);
                            }
                            else if (hyperlinks == null || !AreEquivalent(hyperlinks.aeap(), link.aeap()) || link.aeag() != 0 || (link.adzx() && link.aebq() is Cell3))
                            {
                                   CellInfo3 info = link.rjs();
                                   // The fallback CellInfo3 is used only when rjs() is null and
                                   // aeag() is non-zero. This differs from the cell-level branch,
                                   // which replaces it whenever aeag() is non-zero.
                                   if (info == null && link.aeag() != 0)
                                   {
                                          info = link.__n2c624232cdd221771294dfbb();
                                   }
                                   WriteContentElement(A_0, info, false, link.aeag(), link);
                            }

                            // When adzx() is true, an element carrying the range reference is
                            // written. It gets one extra attribute when aeav() is true.
                            if (link.adzx())
                            {
                                   A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null);
                                   string reference = GetRangeReference(link);
                                   A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), reference);
                                   if (link.aeav())
                                   {
                                          A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                                   }
                                   A_0.WriteEndElement();
                            }

                            bool styleWritten = WriteStyleElement(A_0, link.rkt());
                            // When no style element was written but aeag() is non-zero, an empty
                            // element is written in its place. WriteElementString with a null
                            // value writes an element with no text.
                            if (!styleWritten && link.aeag() != 0)
                            {
                                   A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null);
                            }

                            bool hasColor = false;
                            // Colour is skipped when adzv is set or aebw() is Automatic. hasColor
                            // becomes true only when anfl actually returns a string.
                            if (!link.adzv && link.aebw() != BorderStyleKind.Automatic)
                            {
                                   string color = ValueFormatter.anfl(link.aebw(), tokenKind);
                                   if (color != null)
                                   {
                                          hasColor = true;
                                          WriteAttributeElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), color);
                                   }
                            }
                            // A_2 is true here, so a non-zero scale in WriteItem also turns on the
                            // explicit flag writes. hasColor turns them on as well.
                            WriteItem(A_0, link, true, hasColor);
                            A_0.WriteEndElement();
                     }
              }

              // The cell-level set is written after all per-item children. It uses the same
              // helpers, except that no anchor is written.
              if (hyperlinks != null)
              {
                     A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null);
                     string reference = GetRangeReference(hyperlinks);
                     A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), reference);
                     // One of two attribute values is chosen by aebm().
                     if (hyperlinks.aebm())
                     {
                            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                     }
                     else
                     {
                            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                     }
                     A_0.WriteEndElement();
                     WriteStyleElement(A_0, hyperlinks.rkt());
                     // Content is written when the workbook's rjs() differs from this set's aeap()
                     // or when aeag() is non-zero.
                     if (!AreEquivalent(workbook.ros().rjs(), hyperlinks.aeap()) || hyperlinks.aeag() != 0)
                     {
                            CellInfo3 info = hyperlinks.rjs();
                            // Unlike the per-item branch, a non-zero aeag() replaces rjs() here
                            // even when rjs() is not null.
                            if (hyperlinks.aeag() != 0)
                            {
                                   info = hyperlinks.__n2c624232cdd221771294dfbb();
                            }
                            WriteContentElement(A_0, info, false, hyperlinks.aeag(), hyperlinks);
                     }
                     // Only adzv is checked here, with no Automatic test, so anfl alone decides
                     // whether colour is written.
                     if (!hyperlinks.adzv)
                     {
                            string color = ValueFormatter.anfl(hyperlinks.aebw(), tokenKind);
                            if (color != null)
                            {
                                   WriteAttributeElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), color);
                            }
                     }
                     // Both flags are false, so WriteItem writes only what adzt, rku() and the
                     // filter checks require.
                     WriteItem(A_0, hyperlinks, false, false);
                     // When aebu() is false an extra attribute element follows. When there is no
                     // cell-level set at all, the else branch writes a fixed attribute element
                     // instead.
                     if (!hyperlinks.aebu())
                     {
                            WriteAttributeElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                     }
              }
              else
              {
                     WriteAttributeElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
              }

              // A final element wrapping the style of aktt() is written only when akut() is not
              // null.
              if (A_1.auhz().akut() != null)
              {
                     A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null);
                     WriteStyleElement(A_0, A_1.auhz().aktt());
                     A_0.WriteEndElement();
              }
              A_0.WriteEndElement();
       }
       
       /// <summary>
       /// Returns true at the first item whose abdd() is not null. An empty range, or one where
       /// every abdd() is null, returns false.
       /// </summary>
       private bool HasVisibleItems(CellRange3 A_0)
       {
              Cell3 see;
              for (int location = 0; location < A_0.kfx(); location++)
              {
                     see = A_0.kfv(location);
                     if (see.abdd() != null)
                     {
                            return true;
                     }
              }

              return false;
              
       }
       
       /// <summary>
       /// A_2 is true for per-item sets and false for the cell-level set. A_3 asks for only the set
       /// flags to be written, instead of all flags with explicit values.
       /// </summary>
       private void WriteItem(XmlTextWriter A_0, CellHyperlinkSet A_1, bool A_2, bool A_3)
       {
              string scale = null;
              // A scale exists only when aebp() is true and aebo() is non-zero. For a per-item
              // set, having one also forces A_3 true. For example, with aebo() of 3 and A_2 true,
              // the flags that are set are written even though hasColor was false.
              if (A_1.aebp() && A_1.aebo() != 0)
              {
                     scale = ValueFormatter.anfl(A_1.aebo());
                     if (A_2)
                     {
                            A_3 = true;
                     }
              }

              // When adzt or rku() holds, all five flags are written, each with one of two values.
              // In the A_3 branch only the flags that are true are written, and aebh() is not
              // written at all.
              if (A_1.adzt || A_1.rku())
              {
                     WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), A_1.aebh() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), A_1.aeau() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), A_1.aeba() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), A_1.aebc() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), A_1.aebg() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
              }
              else if (A_3)
              {
                     if (A_1.aeau())
                     {
                            WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     }
                     if (A_1.aeba())
                     {
                            WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     }
                     if (A_1.aebc())
                     {
                            WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     }
                     if (A_1.aebg())
                     {
                            WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     }
              }

              // When any of the three CellFilter tests accepts aeaq(), the flags tied to aebr()
              // and aeae() are written. Otherwise a single fixed element is written, and only when
              // adzt or A_3 holds.
              if (CellFilter.ammq(A_1.aeaq()) || CellFilter.amna(A_1.aeaq()) || CellFilter.amnb(A_1.aeaq()))
              {
                     // When aebr() is true, aebq() must be a WorksheetCell, or the cast throws
                     // InvalidCastException.
                     if (A_1.aebr())
                     {
                            WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), ((WorksheetCell)A_1.aebq()).auky() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     }
                     // adzt writes the aeae() flag with either value. Under A_3 it is written only
                     // when aeae() is true.
                     if (A_1.adzt)
                     {
                            WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), A_1.aeae() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     }
                     else if (A_3 && A_1.aeae())
                     {
                            WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                     }
              }
              else if (A_1.adzt)
              {
                     WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
              }
              else if (A_3)
              {
                     WriteSimpleElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
              }

              // The scale element is written last, after every flag element, whichever branch ran
              // above.
              if (scale != null)
              {
                     A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), scale);
              }
       }
}
