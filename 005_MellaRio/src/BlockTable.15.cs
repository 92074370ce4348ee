/*
 * Searches the table's rows for the first cell whose text matches a value, by containment, exact
 * equality, wildcard pattern, prefix or suffix. Each search either starts at the top or resumes
 * just after a given start cell, which nodes.viw turns into a row position and a cell index. The
 * search then walks rows in order and cells within each row, returning the first hit or null. Some
 * variants also limit the walk to a Bounds2 window, and some can walk backward from the end or
 * from the start cell.
 */
using System;
using System.Collections;

internal partial class BlockTable : IEnumerable {
  public Cell2 FindContaining(string value, Cell2 start) {
    int startRow;
    int startIndex;
    // The needle is upper-cased once here, and each cell's text is upper-cased before IndexOf, so
    // the containment test ignores case.
    value = value.ToUpper();
    startRow = 0;
    // With no start cell, startIndex -1 makes the first row's loop begin at index 0; with a start
    // found at row 3, index 5, the scan resumes at row 3, index 6.
    startIndex = -1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
    }
    int rowIndex = startRow;
    while (rowIndex < this.nodes.Count) {
      Row2 row = this.nodes.vix(rowIndex);
      // Only the start row skips the cells up to and including the start cell; every later row is
      // scanned from index 0.
      for (int i = (rowIndex == startRow ? startIndex + 1 : 0); i < row.ajbj(); i++) {
        Cell2 cell = row.ajbq(i);
        // Cells failing tsb are skipped, and only their ttb text is searched.
        if (cell.tsb()) {
          string text = cell.ttb();
          if (text == null || text.ToUpper().IndexOf(value) == -1) {
            continue;
          }

          return cell;
        }
      }

      rowIndex++;
    }

    return null;
  }

  public Cell2 FindWildcard(string value, Cell2 start) {
    int startRow;
    int startIndex;
    // Without '?' or '*' the value is compared with plain ordinal equality; otherwise
    // TextComparer.alzh does the matching.
    bool hasWildcards = !(value.IndexOfAny(new char[] { '?', '*' }) == -1);
    startRow = 0;
    startIndex = -1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
    }
    int rowIndex = startRow;
    while (rowIndex < this.nodes.Count) {
      Row2 row = this.nodes.vix(rowIndex);
      for (int i = (rowIndex == startRow ? startIndex + 1 : 0); i < row.ajbj(); i++) {
        Cell2 cell = row.ajbq(i);
        // Only cells whose tsf kind is AxisKind2.String can match.
        if (cell.tsf() != AxisKind2.String) {
          continue;
        }
        if (!hasWildcards) {
          if (cell.tsj() != value) {
            continue;
          }

          return cell;
        }

        string str = cell.tsj();
        if (TextComparer.alzh(value, str, false) != 0) {
          continue;
        }

        return cell;
      }

      rowIndex++;
    }

    return null;
  }

  public Cell2 FindWithinRange(string value, Cell2 start, Bounds2 bounds) {
    int startRow;
    int startIndex;
    startRow = 0;
    startIndex = -1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
    }
    int rowIndex = startRow;
    while (rowIndex < this.nodes.Count) {
      Row2 row = this.nodes.vix(rowIndex);
      // The early return relies on rows being ordered by ajbd ascending; once a row passes adfg,
      // no later row can fall inside the bounds.
      if (row.ajbd > bounds.adfg) {
        return null;
      }

      if (row.ajbd >= bounds.adff) {
        for (int i = (rowIndex == startRow ? startIndex + 1 : 0); i < row.ajbj(); i++) {
          Cell2 cell = row.ajbq(i);
          // A cell matches only if it is a String cell, its trz lies within adfh..adfi inclusive,
          // and its tsj text equals the value exactly.
          if (cell.tsf() != AxisKind2.String || cell.trz() < bounds.adfh || cell.trz() > bounds.adfi ||
              !(cell.tsj() == value)) {
            continue;
          }

          return cell;
        }
      }

      rowIndex++;
    }

    return null;
  }

  public Cell2 FindWithinRangeOrdered(string value, Cell2 start, Bounds2 bounds, bool backward) {
    int startRow;
    int startIndex;
    // Forward searches reuse FindWithinRange; only the backward case is handled here.
    if (!backward) {
      return this.FindWithinRange(value, start, bounds);
    }

    startRow = 0;
    startIndex = -1;
    // Without a start cell the backward walk begins at the last row and that row's last cell.
    int rowIndex = this.nodes.Count - 1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
      rowIndex = startRow;
    }

    while (rowIndex >= 0) {
      Row2 row = this.nodes.vix(rowIndex);
      // Walking backward over rows in ascending ajbd order, the first row below adff ends the
      // search.
      if (row.ajbd < bounds.adff) {
        return null;
      }

      if (row.ajbd <= bounds.adfg) {
        // On the start row the scan begins one cell before the start cell; a start at index 0
        // makes this -1, so that row contributes nothing.
        for (int i = (start != null && rowIndex == startRow ? startIndex - 1 : row.ajbj() - 1); i >= 0; i--) {
          Cell2 cell = row.ajbq(i);
          if (cell.tsf() != AxisKind2.String || cell.trz() < bounds.adfh || cell.trz() > bounds.adfi ||
              !(cell.tsj() == value)) {
            continue;
          }

          return cell;
        }
      }

      rowIndex--;
    }

    return null;
  }

  public Cell2 FindByPattern(string value, Cell2 start, bool backward) {
    int startRow;
    int startIndex;
    if (!backward) {
      return this.FindWildcard(value, start);
    }

    startRow = 0;
    startIndex = -1;
    int rowIndex = this.nodes.Count - 1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
      rowIndex = startRow;
    }

    while (rowIndex >= 0) {
      Row2 row = this.nodes.vix(rowIndex);
      // The backward branch uses exact equality only and does not treat '?' or '*' specially,
      // unlike the forward FindWildcard.
      for (int i = (start != null && rowIndex == startRow ? startIndex - 1 : row.ajbj() - 1); i >= 0; i--) {
        Cell2 cell = row.ajbq(i);
        if (cell.tsf() != AxisKind2.String || !(cell.tsj() == value)) {
          continue;
        }

        return cell;
      }

      rowIndex--;
    }

    return null;
  }

  public Cell2 FindWithOptions(string value, Cell2 start, SearchOptions options) {
    int startRow;
    int startIndex;
    bool hasWildcards;
    // When myk is false the value is upper-cased, and the same flag, negated, is passed to alzh
    // for wildcard matching.
    if (!options.myk()) {
      value = value.ToUpper();
    }
    // Wildcards are detected after upper-casing, which does not change '?' or '*'.
    hasWildcards = !(value.IndexOfAny(new char[] { '?', '*' }) == -1);
    startRow = 0;
    startIndex = -1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
    }
    int rowIndex = startRow;
    while (rowIndex < this.nodes.Count) {
      Row2 row = this.nodes.vix(rowIndex);
      for (int i = (rowIndex == startRow ? startIndex + 1 : 0); i < row.ajbj(); i++) {
        Cell2 cell = row.ajbq(i);
        if (cell.tsf() != AxisKind2.String) {
          continue;
        }
        if (hasWildcards) {
          if (TextComparer.alzh(value, cell.tsj(), !options.myk()) != 0) {
            continue;
          }

          return cell;
        }

        if (!options.myk()) {
          // For the case-insensitive exact match, the cell text is upper-cased to match the
          // already upper-cased value.
          if (!(cell.tsj().ToUpper() == value)) {
            continue;
          }

          return cell;
        }

        if (!(cell.tsj() == value)) {
          continue;
        }

        return cell;
      }

      rowIndex++;
    }

    return null;
  }

  public Cell2 FindByPrefix(string value, Cell2 start) {
    int startRow;
    int startIndex;
    startRow = 0;
    startIndex = -1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
    }

    int rowIndex = startRow;
    while (rowIndex < this.nodes.Count) {
      Row2 row = this.nodes.vix(rowIndex);
      for (int i = (rowIndex == startRow ? startIndex + 1 : 0); i < row.ajbj(); i++) {
        Cell2 cell = row.ajbq(i);
        // Unlike the kind-checked searches, any cell is tested here; StartsWith without a
        // comparison argument uses the current culture.
        if (!cell.tsj().StartsWith(value)) {
          continue;
        }

        return cell;
      }

      rowIndex++;
    }

    return null;
  }

  public Cell2 FindBySuffix(string value, Cell2 start) {
    int startRow;
    int startIndex;
    startRow = 0;
    startIndex = -1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
    }

    int rowIndex = startRow;
    while (rowIndex < this.nodes.Count) {
      Row2 row = this.nodes.vix(rowIndex);
      for (int i = (rowIndex == startRow ? startIndex + 1 : 0); i < row.ajbj(); i++) {
        Cell2 cell = row.ajbq(i);
        // EndsWith without a comparison argument is also culture-sensitive.
        if (!cell.tsj().EndsWith(value)) {
          continue;
        }

        return cell;
      }

      rowIndex++;
    }

    return null;
  }

  public Cell2 FindSimple(string value, Cell2 start) {
    // Passes false as FindByText's third argument.
    return this.FindByText(value, start, false);
  }

  public Cell2 FindWithinRangeIgnoreCase(string value, Cell2 start, bool matchCase, Bounds2 bounds) {
    int startRow;
    int startIndex;
    if (!matchCase) {
      // With matchCase false the test becomes a case-insensitive containment test by upper-casing
      // both sides.
      value = value.ToUpper();
    }

    startRow = 0;
    startIndex = -1;
    if (start != null) {
      nodes.viw(start.trx(), start.trz(), out startRow, out startIndex);
    }

    int rowIndex = startRow;
    while (rowIndex < this.nodes.Count) {
      Row2 row = this.nodes.vix(rowIndex);
      if (row.ajbd > bounds.adfg) {
        return null;
      }

      if (row.ajbd >= bounds.adff) {
        for (int i = (rowIndex == startRow ? startIndex + 1 : 0); i < row.ajbj(); i++) {
          Cell2 cell = row.ajbq(i);
          // This variant checks only the trz column range and does not require a String cell kind.
          if (cell.trz() < bounds.adfh || cell.trz() > bounds.adfi) {
            continue;
          }

          if (!matchCase) {
            if (cell.tsj().ToUpper().IndexOf(value) == -1) {
              continue;
            }

            return cell;
          }

          if (cell.tsj().IndexOf(value) == -1) {
            continue;
          }

          return cell;
        }
      }

      rowIndex++;
    }

    return null;
  }
}
