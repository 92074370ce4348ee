/// <summary>
/// Wraps an ArrayGroup as an expression whose Kind is Ref. The public constructor turns each of the
/// group's item Cells into an Expression through ConvertArguments, and keeps the group's Formatter
/// source and its layout. On evaluation, ConvertExpression or CreateFormula builds a fresh
/// ArrayGroup on that same source, fills it with the evaluated items and hands it the evaluator.
/// GetElement and GetElementAt slice every argument and rebuild a node through the private
/// constructor, carrying the same source, context and flags.
/// </summary>
internal class ArrayFormulaExpression : FormulaBase
{
private Formatter formulaSource;
private IRecordLayout sourceInfo;
private bool isArray;
private bool isShared;
private Cell[] cachedValues;

public ArrayFormulaExpression(ArrayGroup pivotCacheImpl1, FormulaContext ptgEval, BindingOptions argumentType) : 
		base(ptgEval, ConvertArguments(pivotCacheImpl1, ptgEval, argumentType))
{
formulaSource = pivotCacheImpl1.GetSource();
sourceInfo = formulaSource.gvk();

// When true, ConvertExpression binds every argument as Array instead of using the binding each
// slot's layout asks for.
isArray = ArrayGroup.IsCompatible(ptgEval, argumentType);
isShared = true;
}

private ArrayFormulaExpression(Formatter pcdfld, FormulaContext ptgEval, 
		Expression[] args, bool countA) : 
		base(ptgEval, args)
{
this.formulaSource = pcdfld;
this.sourceInfo = pcdfld.gvk();
this.isShared = countA;
}

private static Expression[] ConvertArguments(ArrayGroup pivotCacheImpl1, FormulaContext ptgEval, 
		BindingOptions argumentType)
{  
Formatter pivotCache =  pivotCacheImpl1.GetSource();

Cell[] rangeArguments = pivotCacheImpl1.GetItems();

Expression[] args = new Expression[rangeArguments.Length];
OperatorKind t = pivotCache.gvj();
{
// Four operator kinds pre-convert one slot: index 0 through ConvertToElement, or index 2 through
// the Cell overload. asLabels is true for Field and Selected and false for Values and CurrentPage.
// Items must reach that index.
if (t == OperatorKind.GetItemsField) {
				args[0] = ConvertToElement(rangeArguments[0], ptgEval, true); 
} else if (t == OperatorKind.GetItemsSelected) {
				args[2] = ConvertArguments(rangeArguments[2], ptgEval, true);
} else if (t == OperatorKind.GetItemsValues) {
				args[0] = ConvertToElement(rangeArguments[0], ptgEval, false); 
} else if (t == OperatorKind.GetItemsCurrentPage) {
				args[2] = ConvertArguments(rangeArguments[2], ptgEval, false);
}
}

IRecordLayout lcache = pivotCache.gvk();

bool isCellRange = ArrayGroup.IsCompatible(ptgEval, argumentType);

for (int i = 0; i < rangeArguments.Length; i++)
{
// Slots filled above are skipped, and null items leave a null slot, which the later loops
// tolerate.
if (args[i] != null) continue;
Cell rangeArg = rangeArguments[i];
if (rangeArg == null) continue;

		BindingOptions gagmentType = lcache.__n6b86b273ff34fce19d6b804e(i);
		// Items are bound normally unless their slot expects Array and they are not
		// GroupByFirst/GroupByLast groups; those are wrapped as EmptyRange. With isCellRange every
		// bound item uses Array.
		if (gagmentType != BindingOptions.Array || HasGroupArguments(rangeArg)) {
			args[i] = rangeArg.__n5feceb66ffc86f38d952786c(ptgEval, isCellRange ? BindingOptions.Array : gagmentType);
			continue;
		}
args[i] = new EmptyRange(rangeArg);
}

return args;
}

public override ValueKind2 Kind()
{
return ValueKind2.Ref;
}

protected override Cell ConvertExpression(int sheetRowIndex, int sheetColumnIndex, NullSink evaluator)
{
		Cell[] rangeArguments = new Cell[guf.Length];
for (int i = 0; i < rangeArguments.Length; i++)
{
rangeArguments[i] = FormulaEvaluator2.asvc(guf[i], gue, isArray ? BindingOptions.Array : sourceInfo.__n6b86b273ff34fce19d6b804e(i), sheetRowIndex, sheetColumnIndex);
}

ArrayGroup instance;
// A new ArrayGroup is built on every call; only the Formatter source is shared between results.
instance = new ArrayGroup(formulaSource);
instance.SetItems(rangeArguments);
instance.__n5feceb66ffc86f38d952786c(evaluator);

return instance;
}

protected override Cell CreateFormula(Cell[] values, NullSink evaluator)
{
if (values == null)
{
// With null values, one lazily allocated array, one slot per guf entry, is passed to SetItems on
// every such call.
if (cachedValues == null)
cachedValues = new Cell[guf.Length];
values = cachedValues;
}

ArrayGroup instance;
instance = new ArrayGroup(formulaSource);
instance.SetItems(values);
instance.__n5feceb66ffc86f38d952786c(evaluator);

return instance;
}

public override Expression GetElement(int index)
{
Expression[] dims = null;
// When gtz is 1 the node itself is returned. Otherwise each non-null argument is replaced by its
// __naea92132c4cbeb263e6ac2bf(index).
if (gtz != 1)
{
dims = new Expression[guf.Length];
for (int i = 0; i < guf.Length; i++)
{
dims[i] = guf[i];
if (dims[i] == null)
continue;
dims[i] = dims[i].__naea92132c4cbeb263e6ac2bf(index);
}
ArrayFormulaExpression element = new ArrayFormulaExpression(formulaSource, gue, dims, this.isShared);
element.isArray = this.isArray;
return element;
}
else
return this;
}

public override Expression GetElementAt(int index)
{
Expression[] dims = null;
// Same as GetElement, but keyed on gua and using __n0b918943df0962bc7a1824c0 for each argument.
if (gua != 1)
{
dims = new Expression[guf.Length];
for (int i = 0; i < guf.Length; i++)
{
dims[i] = guf[i];
if (dims[i] == null)
continue;
dims[i] = dims[i].__n0b918943df0962bc7a1824c0(index);
}
ArrayFormulaExpression element = new ArrayFormulaExpression(formulaSource, gue, dims, this.isShared);
element.isArray = this.isArray;
return element;
}
else
return this;
}

private static bool HasGroupArguments(Cell arg)
{
// Only Ref-kinded cells are cast to ArrayGroup, so other cells give false without a cast.
if (arg.__nc2356069e9d1e79ca9243781() == ValueKind2.Ref)
{
OperatorKind t = ((ArrayGroup)arg).GetSource().gvj();
return t == OperatorKind.GetItemsGroupByFirst ||
		t == OperatorKind.GetItemsGroupByLast;
}
return false;
}

private static Expression ConvertArguments(Cell arg, FormulaContext ptgEval, bool asLabels)
{
if (arg != null)
{
Expression array = arg.__n5feceb66ffc86f38d952786c(ptgEval, BindingOptions.Reference);
if (array.__n2c624232cdd221771294dfbb())
return array;

// Example: with __n6b86b273ff34fce19d6b804e() at 3 and __n5feceb66ffc86f38d952786c() at 1,
// asLabels gives EmptyRange of element (0,0), otherwise the array. Both above 1 give the tey
// error.
if (array.__n6b86b273ff34fce19d6b804e() > 1)
{
if (array.__n5feceb66ffc86f38d952786c() > 1)
return new EmptyRange(ErrorConstant.tey);
if (!asLabels)
return array;
return new EmptyRange(array.__n76a50887d8f1c2e930175542(0, 0));
}

if (asLabels || array.__n5feceb66ffc86f38d952786c() <= 1)
return array;

return new EmptyRange(array.__n76a50887d8f1c2e930175542(0, 0));
}

// A null item becomes the tez error constant.
return new EmptyRange(ErrorConstant.tez);
}

private static Expression ConvertToElement(Cell arg, FormulaContext ptgEval, bool asLabels)
{
if (arg != null)
{
Expression array = arg.__n5feceb66ffc86f38d952786c(ptgEval, BindingOptions.Value);
// Binds as Value, then takes index 0 by one of two accessors depending on asLabels.
if (asLabels)
return array.__n0b918943df0962bc7a1824c0(0);
return array.__naea92132c4cbeb263e6ac2bf(0);
}
else
return new EmptyRange(ErrorConstant.tey);
}
}
