/*
 * Evaluates expression nodes with two to four operands, taking each operand from the node's child
 * list ᜃ() and evaluating it with the class's other evaluators. Any operand that evaluates or
 * converts to a bfh object stops the work, and that object is returned unchanged as the result.
 * The numeric methods convert each operand with bbc.ᜁ, using a setting read through mpu, and then
 * cast it to double. Most methods replace a null operand with a default value before converting
 * it.
 */
using System;
using System.Security.Cryptography;
using System.Security;
internal partial class sprᮧ
{
/// <summary>
/// Each child is evaluated by the method that matches its kind from ᜄ(). A kind not listed in
/// either switch gives null, which is later treated as an empty string.
/// </summary>
private object អ(wn node, abl context)
{
    wn left = (wn)node.ᜃ()[0];
    wn right = (wn)node.ᜃ()[1];
    object leftValue;
    switch (left.ᜄ())
    {
        case spr᫁.ᜁ:
            leftValue = ធ(left, context);
            break;
        case spr᫁.ᜂ:
            leftValue = ឪ(left, context);
            break;
        case spr᫁.ᜃ:
            leftValue = ទ(left, context);
            break;
        default:
            leftValue = null;
            break;
    }
    object rightValue;
    switch (right.ᜄ())
    {
        case spr᫁.ᜁ:
            rightValue = ធ(right, context);
            break;
        case spr᫁.ᜂ:
            rightValue = ឪ(right, context);
            break;
        case spr᫁.ᜃ:
            rightValue = ទ(right, context);
            break;
        default:
            rightValue = null;
            break;
    }
    // Two arrays go to sprᩜ.ᜁ. An array paired with a scalar goes to sprᩜ.ᜀ only when the left
    // node's first byte is 123. Any other array falls through to the text join below.
    if (leftValue is System.Array)
    {
        System.Array leftArray = (System.Array)leftValue;
        if (rightValue is System.Array)
            return sprᩜ.ᜁ(leftArray, (System.Array)rightValue);
        byte firstToken = left.ᜁ()[0];
        if (firstToken == 123)
            return sprᩜ.ᜀ(leftArray, rightValue);
    }
    // The left operand is checked before the right, so when both are errors the left error is
    // returned. A null operand becomes "", so "ab" joined with a null right operand gives "ab".
    if (leftValue != null)
    {
        leftValue = bbc.ᜁ(leftValue);
        if (leftValue is bfh)
            return leftValue;
    }
    else
        leftValue = "";
    if (rightValue != null)
    {
        rightValue = bbc.ᜁ(rightValue);
        if (rightValue is bfh)
            return rightValue;
    }
    else
        rightValue = "";
    return leftValue.ToString() + rightValue.ToString();
}
private object ឡ(wn node, abl context)
{
    wn first = (wn)node.ᜃ()[0];
    wn second = (wn)node.ᜃ()[1];
    object firstValue = ឫ(first, context);
    object secondValue = ឫ(second, context);
    // Null operands count as 0d. Only the first operand being an array chooses sprᩜ.ᜁ; every other
    // case goes to abe.ᜀ.
    if (firstValue == null)
        firstValue = 0d;
    if (secondValue == null)
        secondValue = 0d;
    if (firstValue is bfh)
        return firstValue;
    if (secondValue is bfh)
        return secondValue;
    if (firstValue is System.Array)
        return sprᩜ.ᜁ(mpu, firstValue, secondValue);
    return abe.ᜀ(mpu, firstValue, secondValue);
}
private object ហ(wn node, abl context)
{
    wn valueNode = (wn)node.ᜃ()[0];
    wn meanNode = (wn)node.ᜃ()[1];
    wn deviationNode = (wn)node.ᜃ()[2];
    object value = ឫ(valueNode, context);
    object mean = ឫ(meanNode, context);
    object deviation = ឫ(deviationNode, context);
    if (value == null)
        value = 0d;
    if (mean == null)
        mean = 0d;
    // Value and mean default to 0 when missing, but a missing deviation gives the error bfh.ᜀ,
    // just as a zero deviation does below.
    if (deviation == null)
        return bfh.ᜀ;
    value = bbc.ᜁ(value, mpu.ᜧ().mdd());
    if (value is bfh)
        return value;
    mean = bbc.ᜁ(mean, mpu.ᜧ().mdd());
    if (mean is bfh)
        return mean;
    deviation = bbc.ᜁ(deviation, mpu.ᜧ().mdd());
    if (deviation is bfh)
        return deviation;
    double x = (double)value;
    double average = (double)mean;
    double spread = (double)deviation;
    if (spread == 0d)
        return bfh.ᜀ;
    // For example, value 10, mean 4 and deviation 2 give (10 − 4) / 2 = 3.
    return (x - average) / spread;
}
private object ស(wn node, abl context)
{
    wn costNode = (wn)node.ᜃ()[0];
    wn salvageNode = (wn)node.ᜃ()[1];
    wn lifeNode = (wn)node.ᜃ()[2];
    wn periodNode = (wn)node.ᜃ()[3];
    object cost = ឫ(costNode, context);
    object salvage = ឫ(salvageNode, context);
    object life = ឫ(lifeNode, context);
    object period = ឫ(periodNode, context);
    if (cost == null)
        cost = 0d;
    if (salvage == null)
        salvage = 0d;
    // Cost and salvage default to 0, but a missing life gives bfh.ᜀ.
    if (life == null)
        return bfh.ᜀ;
    cost = bbc.ᜁ(cost, mpu.ᜧ().mdd());
    if (cost is bfh)
        return cost;
    salvage = bbc.ᜁ(salvage, mpu.ᜧ().mdd());
    if (salvage is bfh)
        return salvage;
    life = bbc.ᜁ(life, mpu.ᜧ().mdd());
    if (life is bfh)
        return life;
    period = bbc.ᜁ(period, mpu.ᜧ().mdd());
    if (period is bfh)
        return period;
    double costAmount = (double)cost;
    double salvageAmount = (double)salvage;
    double lifeLength = (double)life;
    double periodNumber = (double)period;
    if (lifeLength == 0d)
        return bfh.ᜀ;
    // With life 4, period 5 or higher gives bfh.ᜅ, while period 4 still gives a result.
    if (periodNumber >= lifeLength + 1d)
        return bfh.ᜅ;
    // For cost 1000, salvage 100, life 4 and period 1: 900 × 4 × 2 / (4 × 5) = 360. Period 4 gives
    // 900 × 1 × 2 / 20 = 90.
    return (costAmount - salvageAmount) * (lifeLength - periodNumber + 1d) * 2d / (lifeLength * (lifeLength + 1d));
}
private object ឞ(wn node, abl context)
{
    // The first three operands are scalars from ដ, and each is checked for a bfh before it is cast
    // to double.
    object value = ដ((wn)node.ᜃ()[0], context);
    if (value is bfh)
        return value;
    double first = (double)value;
    value = ដ((wn)node.ᜃ()[1], context);
    if (value is bfh)
        return value;
    double second = (double)value;
    value = ដ((wn)node.ᜃ()[2], context);
    if (value is bfh)
        return value;
    double third = (double)value;
    object series = ឫ((wn)node.ᜃ()[3], context);
    // The fourth operand is turned into a double[] by bbc.ᜀ, with the flag set to true, before all
    // four values go to spr᱇.ᜀ.
    series = bbc.ᜀ(series, context, mpu.ᜧ().mdd(), true);
    if (series is bfh)
        return series;
    double[] values = (double[])series;
    return spr᱇.ᜀ(first, second, third, values);
}
}
