/*
 * Builds one cell object for a given row and column of a region bounded by first and last row and
 * column. The cell is filled in a fixed order: the source record and its flags, an optional
 * picture position, merged-range membership and spans, the containing range, the base format and
 * any conditional format, a layout kind from a switch, then text runs whose measured widths are
 * added up. Later steps read what earlier ones set, so the order matters. State shared with the
 * rest of the class includes the picture list, a picture-position map and the row limits used when
 * clamping merged ranges.
 */
using System;
using System.Collections;

internal partial class spr᩼ : __n4e0ab5482245502371a99386 {
    /// <summary>
    /// Returns a new cell even when xmk holds no record at this position; record-dependent steps
    /// are then skipped, and the steps that run anyway are given the null record.
    /// </summary>
    private sprᱢ ᜀ(int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        sprᱢ cell = new sprᱢ(row, column);
        abn record = xmk.ᜄ(row, column);
        if (record != null) {
            if (record.ᜉ()) {
                cell.ᜃ(1);
            }

            // The flag is true when the record's kind is either of two xg values.
            cell.ᜁ(record.kcj() == xg.ᜄ || record.kcj() == xg.ᜅ);
            cell.ᜀ(record.kci());
        }

        cell.ᜄ(xlv.gvr());
        cell.ᜀ(record);
        // A picture position is computed only for records that appear as values in ᜟ.
        if (this.ᜟ != null && this.ᜟ.ContainsValue(record)) {
            cell.ᜀ("r" + xlv.gwk() + "c" + row + "r" + column);
            if (cell.ᜌ() != null && cell.ᜌ().Length > 0) {
                int pictureIndex = this.ᜀ(this.ᜭ, cell);
                // Dividing by 2.54 and multiplying by 72 scales the offset, so 5.08 becomes 144.
                float offsetX = (float)((double)xlx.ifq / 2.5399999618530273 * 72.0);
                float offsetY = (float)((double)xlx.ifr / 2.5399999618530273 * 72.0);
                // The map entry is keyed by the cell's record and holds the picture index, then
                // after "c" an x value and after "r" a y value measured from this.ᜬ[1].
                this.ᜡ[cell.vge()] = pictureIndex + "c" + (offsetX + this.ᜈ.wkg - ((uh)this.ᜭ[pictureIndex]).ifp.X) + "r" + (float)(this.ᜬ[1] - (this.ᜈ.wkh + offsetY - ((uh)this.ᜭ[pictureIndex]).ifp.Y));
            }
        }

        if (this.xlz != null) {
            IEnumerator enumerator = this.xlz.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    sprḩ merged = (sprḩ)enumerator.Current;
                    // Merged ranges that do not contain this row and column are skipped; only the
                    // first one that does is used, because the loop breaks at its end.
                    if (row < merged.sbi || row > merged.ᜂ || column < merged.ᜁ || column > merged.ᜃ) {
                        continue;
                    }

                    cell.ᜀ(merged);
                    cell.ᜀ(true);
                    // Since && binds tighter than ||, processing continues only if the row is the
                    // range's top row or the region's first row, and the column is its left column
                    // or the region's first column. For a range over rows 3–5 and columns 2–4 in a
                    // region starting at row 1, column 1, cell (4,2) is flagged and returned here.
                    if (row != merged.sbi && row != firstRow || column != merged.ᜁ && column != firstColumn) {
                        cell.ᜂ(true);
                        return cell;
                    }

                    // When the range reaches beyond the region's rows, its top and bottom are
                    // clamped to xma and xmb instead of using the region bounds.
                    if (merged.sbi > lastRow || merged.sbi < firstRow || merged.ᜂ > lastRow || merged.ᜂ < firstRow) {
                        int top = Math.Max(this.xma, merged.sbi);
                        int bottom = Math.Min(this.xmb, merged.ᜂ);
                        cell.ᜀ(amu.ᜀ(this.xmk, top, merged.ᜁ, bottom, merged.ᜃ, merged));
                    } else {
                        cell.ᜀ(amu.ᜀ(this.xmk, firstRow, firstColumn, lastRow, lastColumn, merged));
                    }

                    cell.ᜁ(0);
                    // Column and row spans count only the positions from this cell to the range's
                    // end for which xmk returns nonzero, so columns 2–4 with a zero at 3 give a
                    // span of 2.
                    for (int spanColumn = column; spanColumn <= merged.ᜃ; ++spanColumn) {
                        if (xmk.ᜑ(spanColumn) != 0) {
                            cell.ᜁ(cell.vgh() + 1);
                        }
                    }

                    cell.ᜀ(0);
                    for (int spanRow = row; spanRow <= merged.ᜂ; ++spanRow) {
                        if (xmk.ᜅ(spanRow) != 0) {
                            cell.ᜀ(cell.vgg() + 1);
                        }
                    }

                    break;
                }
            } finally {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        // The first range containing the cell wins.
        for (int index = 0; index < xlv.gvz().Count; index++) {
            aps range = xlv.gvz().ᜁ(index).ᜄ();
            if (row >= range.nvz && row <= range.ᜁ && column >= range.ᜂ && column <= range.ᜃ) {
                cell.ᜀ(xlv.gvz().ᜁ(index));
                break;
            }
        }

        // A format is built from the record only when no earlier step supplied one.
        if (cell.ᜑ() == null) {
            cell.ᜀ(amu.ᜀ(this.xmk, record, row, column, this.ᜐ, this.ᜮ));
        }

        if (this.xlv.gvt() != null && this.xlv.gvt().Count > 0) {
            // Any exception thrown while applying the conditional format is swallowed, leaving
            // whatever format the cell held at that point.
            try {
                bff conditional = this.xlv.gvt().ᜀ(row, column);
                if (conditional != null) {
                    // A new format object receives the cell's current format and becomes the
                    // cell's format before the conditional is applied to it.
                    bff format = new bff(this.xlw.okq());
                    format.ᜀ(cell.ᜑ());
                    cell.ᜀ(format);
                    de.ᜀ(cell.ᜑ(), conditional, this.xlw.okq().juy());
                }
            } catch {
            }
        }

        if (record != null) {
            asn style = record.ᜀ(this.xmm);
            if (!asw.ᜅ(style.ᜄ())) {
                cell.ᜑ().spq().ᜀ(style.ᜄ());
            }
        }

        if (record != null && this.xlv.gvh != null && this.xlv.gvh.Count > 0) {
            sprụ applied = de.ᜀ(this.xlv, record, cell.ᜑ(), true);
            cell.ᜀ(applied.ᜁ);
            cell.vew = applied.ᜂ;
        }

        // The switch picks the cell's kind from its format's kind; for two of the cases it also
        // depends on the record's kind.
        if (cell.ᜠ()) {
            ng kind = record.kci();
            switch (cell.ᜑ().ᜟ()) {
                case bwk.ᜁ:
                case bwk.ᜃ:
                    cell.ᜁ(bwk.ᜁ);
                    break;
                case bwk.ᜂ:
                    cell.ᜁ(bwk.ᜁ);
                    cell.ᜃ(true);
                    break;
                case bwk.ᜄ:
                    break;
                case bwk.ᜆ:
                    cell.ᜁ(bwk.ᜆ);
                    break;
                case bwk.ᜇ:
                    if (cell.ᜑ().ᜮ() != 0) {
                        cell.ᜁ("Arial");
                        // Multiplying by 72 and dividing by 96 scales the measured value, so 96
                        // becomes 72; the unscaled measure is added to the cell's running total.
                        cell.ᜀ(72.0F * (float)amu.ᜀ(cell.ᜑ().ᜮ(), this.ᜐ.spq(), this.ᜑ[1]) / 96.0F);
                        cell.ᜂ(cell.ᜋ() + (int)amu.ᜀ(cell.ᜑ().ᜮ(), this.ᜐ.spq(), 1.0));
                    }

                    cell.ᜁ(bwk.ᜇ);
                    break;
                case bwk.ᜈ:
                    if (cell.ᜑ().ᜮ() != 0) {
                        cell.ᜁ("Arial");
                        cell.ᜀ(72.0F * (float)amu.ᜀ(cell.ᜑ().ᜮ(), this.ᜐ.spq(), this.ᜑ[1]) / 96.0F);
                        cell.ᜂ(cell.ᜋ() + (int)amu.ᜀ(cell.ᜑ().ᜮ(), this.ᜐ.spq(), 1.0));
                    } else if (kind == ng.ᜄ) {
                        bool overflowed = false;
                        cell.ᜀ(amu.ᜀ(record.ᝆ(), xmk.ᜑ(record.ᜧ()), cell.ᜑ(), cell.ᜑ().spq(), out overflowed));
                        if (overflowed) {
                            cell.ᜁ(bwk.ᜇ);
                        } else {
                            cell.ᜁ(bwk.ᜈ);
                        }
                    } else if (kind == ng.ᜅ) {
                        bool overflowed = false;
                        cell.ᜀ(amu.ᜀ(xmk.ᜑ(record.ᜧ()), cell.ᜑ(), cell.ᜑ().spq(), out overflowed));
                        if (overflowed) {
                            cell.ᜁ(bwk.ᜇ);
                        } else {
                            cell.ᜁ(bwk.ᜈ);
                        }
                    }

                    cell.ᜁ(bwk.ᜈ);
                    break;
                case bwk.ᜅ:
                    switch (kind) {
                        case ng.ᜀ:
                            cell.ᜁ(bwk.ᜁ);
                            break;
                        case ng.ᜁ:
                            cell.ᜁ(bwk.ᜈ);
                            break;
                        case ng.ᜄ:
                            // When ᜱ() returns 49 the kind is set to ᜇ without measuring;
                            // otherwise the overflow flag from measuring decides.
                            if (cell.ᜑ().ᜱ() != 49) {
                                bool overflowed = false;
                                cell.ᜀ(amu.ᜀ(record.ᝆ(), xmk.ᜑ(record.ᜧ()), cell.ᜑ(), cell.ᜑ().spq(), out overflowed));
                                if (overflowed) {
                                    cell.ᜁ(bwk.ᜇ);
                                } else {
                                    cell.ᜁ(bwk.ᜈ);
                                }
                            } else {
                                cell.ᜁ(bwk.ᜇ);
                            }

                            break;
                        case ng.ᜅ:
                            if (record != null && bho.ᜀ(record.ᜪ())) {
                                cell.ᜁ(bwk.ᜈ);
                            } else {
                                cell.ᜁ(bwk.ᜇ);
                            }

                            break;
                        case ng.ᜂ:
                        case ng.ᜃ:
                        default:
                            cell.ᜁ(bwk.ᜁ);
                            break;
                    }

                    break;
            }
        }

        // Both values stay null when the format's ᜁ() is null.
        cell.vfb = cell.ᜑ().ᜁ() == null ? null : cell.ᜑ().ᜑ().ᜀ(sprᡁ.ᜂ);
        cell.vfc = cell.ᜑ().ᜁ() == null ? null : cell.ᜑ().ᜑ().ᜀ(sprᡁ.ᜁ);
        if (cell.ᜑ().sps() && cell.ᜠ()) {
            cell.ᜑ().ᜈ(false);
        }

        // A record of kind ng.ᜁ with a negative value gets a single run built from '#' characters
        // in the format's font, and that text is also stored in vfu.
        if (cell.vge() != null && cell.vge().kci() == ng.ᜁ && cell.vge().ᝆ() < 0.0) {
            cell.ᜀ(new ArrayList());
            yu run = new yu();
            run.ᜁ = cell.ᜑ().spq();
            run.jhl = amu.ᜀ(xmk.ᜑ(cell.ᜊ()), '#', cell.ᜑ().spq());
            cell.ᜀ().Add(run);
            cell.vfu = run.jhl;
        } else if (cell.vge() != null && cell.vge().ᜪ().Length != 0) {
            cell.ᜀ(cell.vge().ᜨ());
            if (cell.ᜀ().Count > 0) {
                this.ᜂ(cell);
            }
        }

        // With no run list there is nothing to measure, so the cell is returned as is.
        if (cell.ᜀ() == null) {
            return cell;
        }

        if (cell.ᜃ() != null && cell.ᜑ() != null && (cell.ᜑ().ᜟ() == bwk.ᜅ || cell.ᜑ().ᜟ() == bwk.ᜈ && !cell.ᜑ().sps())) {
            if (cell.vgd() == bwk.ᜇ) {
                // The extra run goes first when the kind is ᜇ and last otherwise.
                cell.ᜀ().Insert(0, cell.ᜃ());
            } else {
                cell.ᜀ().Add(cell.ᜃ());
            }
        }

        // The run's font is replaced, so its ᜃ() value is saved first and restored afterwards.
        if (cell.ᜅ() == -1 && cell.ᜀ().Count == 1) {
            yu single = (yu)cell.ᜀ()[0];
            string text = single.ᜁ.ᜃ();
            single.ᜁ.ᜀ(cell.ᜑ().spq());
            single.ᜁ.ᜀ(amu.ᜀ(cell.ᜑ(), cell.ᜑ().spq(), record));
            single.ᜁ.ᜃ(text);
        }

        IEnumerator runs = cell.ᜀ().GetEnumerator();
        try {
            while (runs.MoveNext()) {
                yu run = (yu)runs.Current;
                if (cell.vge() != null && cell.vge().kci() == ng.ᜄ) {
                    run.ᜁ.ᜀ(cell.ᜑ().spq().lhv());
                }

                // Each run's measured width is added to the cell's running total, which may
                // already include the amount added in the switch; runs of 10 and 15 on a total of
                // 0 give 25.
                run.ᜂ = amu.ᜀ(run.jhl, run.ᜁ, 1.0);
                cell.ᜂ(cell.ᜋ() + run.ᜂ);
            }
        } finally {
            IDisposable disposable = runs as IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }

        return cell;
    }

    private void ᜀ(sprᱢ cell, int firstRow, int firstColumn, int lastRow, int lastColumn) {
    }
}
