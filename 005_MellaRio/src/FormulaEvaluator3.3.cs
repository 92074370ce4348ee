/*
 * Evaluates binary and multi-argument formula nodes against the current cell. Each method reads
 * operands from fixed child positions of the node, replaces null operands with a default, and
 * converts them through ValueConverter. The first ErrorValue it meets, in child order, becomes the
 * result; only after that does it compute. Array operands are handed to NestedArrayZalnenor, and
 * every conversion except the one in EvaluateValue uses the culture from ApplicationContext
 * settings.
 */
using System;

internal partial class FormulaEvaluator3 {
    private object EvaluateValue(RecordNode node, Cell4 cell) {
        object left = default, right = default;
        RecordNode leftNode;
        RecordNode rightNode;
        OperandKind2 leftKind, rightKind;
        // Only Cell, Function and Expression children are evaluated; any other kind leaves the
        // operand null, and it then becomes an empty string below.
        if ((leftKind = (leftNode = (RecordNode)node.Children[0]).Kind) == OperandKind2.Cell) {
            left = ReadCellValue(leftNode, cell);
        }
        else if (leftKind == OperandKind2.Function) {
            left = EvaluateFunction(leftNode, cell);
        }
        else if (leftKind == OperandKind2.Expression) {
            left = EvaluateExpression(leftNode, cell);
        }
        if ((rightKind = (rightNode = (RecordNode)node.Children[1]).Kind) == OperandKind2.Cell) {
            right = ReadCellValue(rightNode, cell);
        }
        else if (rightKind == OperandKind2.Function) {
            right = EvaluateFunction(rightNode, cell);
        }
        else if (rightKind == OperandKind2.Expression) {
            right = EvaluateExpression(rightNode, cell);
        }
        // An array on the left is passed on whole rather than converted. Two arrays are paired. A
        // left array whose node's first data byte is 123 is combined with the right value. Any
        // other left array falls through to scalar conversion.
        if (left is System.Array) {
            System.Array leftArray = (System.Array)left;
            if (right is System.Array) {
                return NestedArrayZalnenor.FormatNestedPairs(leftArray, (System.Array)right);
            }
            if (leftNode.Data[0] == 123) {
                return NestedArrayZalnenor.FormatNestedValues(leftArray, right);
            }
        }
        // Null counts as an empty string, so a missing operand adds nothing to the joined text.
        // Left errors are checked first, so they win over right errors.
        if (left == null) {
            left = "";
        }
        else {
            left = ValueConverter.ConvertValue(left);
            if (left is ErrorValue) {
                return left;
            }
        }
        if (right == null) {
            right = "";
        }
        else {
            right = ValueConverter.ConvertValue(right);
            if (right is ErrorValue) {
                return right;
            }
        }
        // Both operands are joined as text, in the form their ToString gives after conversion.
        return left.ToString() + right.ToString();
    }
    private object EvaluateSum2(RecordNode node, Cell4 cell) {
        object left = default, right = default;
        RecordNode leftNode;
        RecordNode rightNode;
        left = EvaluateOperand(leftNode = (RecordNode)node.Children[0], cell);
        right = EvaluateOperand(rightNode = (RecordNode)node.Children[1], cell);
        // Null operands become 0 before the error checks, so an empty reference acts as zero.
        if (left == null) {
            left = 0d;
        }
        if (right == null) {
            right = 0d;
        }
        if (left is ErrorValue) {
            return left;
        }
        if (right is ErrorValue) {
            return right;
        }
        // Only the left operand decides array mapping; a scalar left with an array right goes to
        // Exponentiate.
        if (left is System.Array) {
            return NestedArrayZalnenor.MapNestedArrays(ApplicationContext, left, right);
        }
        return WorksheetMath.Exponentiate(ApplicationContext, left, right);
    }
    private object EvaluateDivision(RecordNode node, Cell4 cell) {
        double value = default, mean = default, deviation = default;
        RecordNode valueNode;
        RecordNode meanNode;
        RecordNode deviationNode;
        object valueOperand, meanOperand, deviationOperand;
        valueOperand = EvaluateOperand(valueNode = (RecordNode)node.Children[0], cell);
        meanOperand = EvaluateOperand(meanNode = (RecordNode)node.Children[1], cell);
        deviationOperand = EvaluateOperand(deviationNode = (RecordNode)node.Children[2], cell);
        // A missing value or mean counts as 0, but a missing deviation returns DivisionByZero at
        // once, before any operand is converted.
        if (valueOperand == null) {
            valueOperand = 0d;
        }
        if (meanOperand == null) {
            meanOperand = 0d;
        }
        if (deviationOperand == null) {
            return ErrorValue.DivisionByZero;
        }
        valueOperand = ValueConverter.ConvertValue(valueOperand, ApplicationContext.GetSettings().GetCulture());
        if (valueOperand is ErrorValue) {
            return valueOperand;
        }
        meanOperand = ValueConverter.ConvertValue(meanOperand, ApplicationContext.GetSettings().GetCulture());
        if (meanOperand is ErrorValue) {
            return meanOperand;
        }
        deviationOperand = ValueConverter.ConvertValue(deviationOperand, ApplicationContext.GetSettings().GetCulture());
        if (deviationOperand is ErrorValue) {
            return deviationOperand;
        }
        // These casts rely on ConvertValue returning a double for any non-error result.
        value = (double)valueOperand;
        mean = (double)meanOperand;
        deviation = (double)deviationOperand;
        if (deviation == 0d) {
            return ErrorValue.DivisionByZero;
        }
        // Value 10, mean 4, deviation 2 gives (10 - 4) / 2 = 3.
        return (value - mean) / deviation;
    }
    private object EvaluateSeriesTerm(RecordNode node, Cell4 cell) {
        object costOperand = default, salvageOperand = default, lifeOperand = default, periodOperand = default;
        double cost = default, salvage = default, life = default, period = default;
        RecordNode costNode;
        RecordNode salvageNode;
        RecordNode lifeNode;
        RecordNode periodNode;
        costOperand = EvaluateOperand(costNode = (RecordNode)node.Children[0], cell);
        salvageOperand = EvaluateOperand(salvageNode = (RecordNode)node.Children[1], cell);
        lifeOperand = EvaluateOperand(lifeNode = (RecordNode)node.Children[2], cell);
        periodOperand = EvaluateOperand(periodNode = (RecordNode)node.Children[3], cell);
        if (costOperand == null) {
            costOperand = 0d;
        }
        if (salvageOperand == null) {
            salvageOperand = 0d;
        }
        // A null life is reported as DivisionByZero without converting the other operands. The
        // period operand gets no null default.
        if (lifeOperand == null) {
            return ErrorValue.DivisionByZero;
        }
        costOperand = ValueConverter.ConvertValue(costOperand, ApplicationContext.GetSettings().GetCulture());
        if (costOperand is ErrorValue) {
            return costOperand;
        }
        salvageOperand = ValueConverter.ConvertValue(salvageOperand, ApplicationContext.GetSettings().GetCulture());
        if (salvageOperand is ErrorValue) {
            return salvageOperand;
        }
        lifeOperand = ValueConverter.ConvertValue(lifeOperand, ApplicationContext.GetSettings().GetCulture());
        if (lifeOperand is ErrorValue) {
            return lifeOperand;
        }
        periodOperand = ValueConverter.ConvertValue(periodOperand, ApplicationContext.GetSettings().GetCulture());
        if (periodOperand is ErrorValue) {
            return periodOperand;
        }
        cost = (double)costOperand;
        salvage = (double)salvageOperand;
        life = (double)lifeOperand;
        period = (double)periodOperand;
        if (life == 0d) {
            return ErrorValue.DivisionByZero;
        }
        // Periods past life + 1 are rejected; for life 5, period 6 gives a Number error, while
        // period 5 is still computed.
        if (period >= life + 1d) {
            return ErrorValue.Number;
        }
        // Sum-of-years'-digits form: cost 1000, salvage 100, life 5, period 1 gives 900 * 5 * 2 /
        // (5 * 6) = 300.
        return (cost - salvage) * (life - period + 1d) * 2d / (life * (life + 1d));
    }
    private object EvaluateInterpolation(RecordNode node, Cell4 cell) {
        double x = default, startPower = default, step = default;
        object result = default, operand;
        double[] coefficients;
        // The first three arguments go through EvaluateNumber and are checked one at a time, so
        // the earliest error in argument order is returned.
        operand = EvaluateNumber((RecordNode)node.Children[0], cell);
        if (operand is ErrorValue) {
            return operand;
        }
        x = (double)operand;
        operand = EvaluateNumber((RecordNode)node.Children[1], cell);
        if (operand is ErrorValue) {
            return operand;
        }
        startPower = (double)operand;
        operand = EvaluateNumber((RecordNode)node.Children[2], cell);
        if (operand is ErrorValue) {
            return operand;
        }
        step = (double)operand;
        result = EvaluateOperand((RecordNode)node.Children[3], cell);
        result = ValueConverter.ToDoubleArray(result, cell, ApplicationContext.GetSettings().GetCulture(), true);
        if (result is ErrorValue) {
            return result;
        }
        coefficients = (double[])result;
        // x, the starting power, the step and the coefficients are passed to WeightedPowerSum in
        // that order.
        return NumericFunctions.WeightedPowerSum(x, startPower, step, coefficients);
    }
}
