// ChartGroup is PivotTableStyle under the name the predefined table style builders (ChartTemplateFactory) and the
// binary table style reader and writer give it: they create it as (workbook, style name), set its pivot and table
// flags and register its elements (whole table, header row, total row, stripes ...).
// The chart format group that SheetRecordReader2.5.2 and AxisLayoutEngine.13 also call ChartGroup is another class.
global using ChartGroup = PivotTableStyle;
