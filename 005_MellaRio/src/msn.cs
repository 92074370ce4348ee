internal partial class sprᮤ {
    /// <summary>
    /// Evaluates every argument with ឫ. With exactly one argument, a non-array value is returned
    /// unchanged and an array is reduced to the sum of its double cells. For example, {{1, true},
    /// {2}} gives 3, because true is not a double. With several arguments, each value becomes a
    /// jagged double matrix that is handed to atg.ᜀ. A bfq value or cell stops the whole call and
    /// is returned. Any other kind of value returns bfq.ᜈ.
    /// </summary>
    private object msn(wu A_0, abp A_1) {
        double[][][] matrices = new double[A_0.ᜃ().Count][][];
        for (int index = 0; index < A_0.ᜃ().Count; index++) {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            // This test sits inside the loop, but it can only be true at index 0. The
            // single-argument case therefore never fills the matrices array.
            if (A_0.ᜃ().Count == 1) {
                if (!(value is System.Array)) {
                    return value;
                }
                System.Array rows = (System.Array)value;
                double sum = 0d;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                    // A row that is not itself an array is wrapped as a one-cell row, so the
                    // elements of a flat array are still summed.
                    System.Array row = rows.GetValue(rowIndex) as System.Array ?? new object[] { rows.GetValue(rowIndex) };
                    for (int cellIndex = 0; cellIndex < row.Length; cellIndex++) {
                        if (row.GetValue(cellIndex) is double) {
                            sum += (double)row.GetValue(cellIndex);
                        }
                    }
                }
                return sum;
            }
            if (value is System.Array) {
                System.Array outer = (System.Array)value;
                // The first element decides how the array is read. If it is an array, the value is
                // read row by row as a nested array; otherwise the whole array is taken as one
                // row.
                object first = outer.GetValue(0);
                if (first is System.Array) {
                    System.Array inner = (System.Array)first;
                    matrices[index] = new double[outer.Length][];
                    for (int rowIndex = 0; rowIndex < outer.Length; rowIndex++) {
                        matrices[index][rowIndex] = new double[inner.Length];
                        inner = (System.Array)outer.GetValue(rowIndex);
                        for (int cellIndex = 0; cellIndex < inner.Length; cellIndex++) {
                            object cell = inner.GetValue(cellIndex);
                            if (cell == null) {
                                matrices[index][rowIndex][cellIndex] = 0d;
                                continue;
                            }
                            // A bfq cell ends the call at once, and the remaining cells and
                            // arguments are not read.
                            if (cell is bfq) {
                                return cell;
                            }
                            // Each cell is mapped to a number: null and unlisted types give 0, a
                            // boolean gives 1 or 0, and a double is kept. A DateTime is converted
                            // by bpr.ᜀ using mrd.ᜧ().mem().
                            System.TypeCode typeCode = System.Type.GetTypeCode(cell.GetType());
                            if (typeCode == System.TypeCode.Boolean) {
                                matrices[index][rowIndex][cellIndex] = (bool)cell ? 1d : 0d;
                                continue;
                            }
                            switch (typeCode) {
                            case System.TypeCode.Double:
                                matrices[index][rowIndex][cellIndex] = (double)cell;
                                break;
                            case System.TypeCode.DateTime:
                                matrices[index][rowIndex][cellIndex] = bpr.ᜀ((System.DateTime)cell, mrd.ᜧ().mem());
                                break;
                            default:
                                matrices[index][rowIndex][cellIndex] = 0d;
                                break;
                            }
                        }
                    }
                } else {
                    matrices[index] = new double[1][];
                    matrices[index][0] = (double[])(object)outer;
                }
            } else if (value is bfq) {
                return value;
            } else if (value is double) {
                // A scalar double becomes a 1x1 matrix, so it can only be combined with other
                // one-row values.
                matrices[index] = new double[1][];
                matrices[index][0] = new double[] { (double)value };
            } else {
                return bfq.ᜈ;
            }
        }
        // Every matrix must have the row count of the first one. For example, a 3-row matrix next
        // to a scalar (1 row) returns bfq.ᜈ before atg.ᜀ is called.
        int rowCount = -1;
        for (int index = 0; index < matrices.Length; index++) {
            double[][] matrix = matrices[index];
            if (index == 0) {
                rowCount = matrix.Length;
            } else if (rowCount != matrix.Length) {
                return bfq.ᜈ;
            }
        }
        return atg.ᜀ(matrices);
    }

    /// <summary>
    /// Reads the first two arguments as double arrays through msi, and returns null as soon as
    /// either is null. Both arrays go to sprᲡ.ᜀ, whose out flag is ignored, and bbj.ᜀ turns its
    /// result into rows of objects.
    /// </summary>
    private object msp(wu A_0, abp A_1) {
        double[] first = msi((wu)A_0.ᜃ()[0], A_1);
        if (first == null) {
            return null;
        }
        double[] second = msi((wu)A_0.ᜃ()[1], A_1);
        if (second == null) {
            return null;
        }
        bool flag = false;
        object[][] result = bbj.ᜀ(sprᲡ.ᜀ(first, second, out flag));
        return result;
    }

    /// <summary>
    /// Computes product^(1/count) over all numbers gathered. For example, arguments 2 and 8 give
    /// product 16 and count 2, so the result is 4.
    /// </summary>
    private object msq(wu A_0, abp A_1) {
        double product = 1d;
        int count = 0;
        for (int index = 0; index < A_0.ᜃ().Count; index++) {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value is System.Array) {
                System.Collections.ArrayList numbers = new System.Collections.ArrayList();
                // bbj.ᜀ flattens the array into numbers and may return a bfq, which is passed
                // straight back. The numbers it collects skip the zero and negative checks that
                // scalars get below.
                value = bbj.ᜀ(numbers, value, A_1, false, false, false, false, mrd.ᜧ().mem(), false);
                if (value is bfq) {
                    return value;
                }
                for (int i = 0; i < numbers.Count; i++) {
                    product *= (double)numbers[i];
                }
                count += numbers.Count;
                continue;
            }
            if (value == null) {
                // A null scalar becomes 0 and is then caught by the zero check, which returns
                // bfq.ᜅ.
                value = 0d;
            } else {
                value = bbj.ᜁ(mrd, value, false);
            }
            if (value is bfq) {
                return value;
            }
            double number = (double)value;
            // A zero scalar is not a valid input, so an error value is returned at once.
            if (number == 0d) {
                return bfq.ᜅ;
            }
            if (number < 0d) {
                return bfq.ᜅ;
            }
            product *= number;
            count++;
        }
        // Reached when nothing was counted, for example only arrays that yielded no numbers. This
        // returns bfq.ᜅ rather than dividing by zero in the exponent.
        if (count == 0) {
            return bfq.ᜅ;
        }
        return System.Math.Pow(product, 1d / count);
    }

    /// <summary>
    /// The first argument is converted with bbj.ᜁ and mrd.ᜧ().mem(); null becomes 0 and a bfq is
    /// returned as is. The second and third arguments are paired by bbj.ᜀ into two double arrays,
    /// which go with x to sprᲡ.ᜀ.
    /// </summary>
    private object msr(wu A_0, abp A_1) {
        object target = ឫ((wu)A_0.ᜃ()[0], A_1);
        object x = bbj.ᜁ(target, mrd.ᜧ().mem());
        if (x == null) {
            x = 0d;
        } else if (x is bfq) {
            return x;
        }
        object knownY = ឫ((wu)A_0.ᜃ()[1], A_1);
        object knownX = ឫ((wu)A_0.ᜃ()[2], A_1);
        object pairs = bbj.ᜀ(knownY, knownX, mrd.ᜧ());
        if (pairs is bfq) {
            return pairs;
        }
        object[] arrays = (object[])pairs;
        return sprᲡ.ᜀ((double)x, (double[])arrays[0], (double[])arrays[1]);
    }

    /// <summary>
    /// Sample standard deviation in one pass: sqrt((n·Σx² − (Σx)²) / (n(n−1))). For example, 2, 4
    /// and 6 give n=3, Σx=12 and Σx²=56, so (168−144)/6 = 4 and the result is 2.
    /// </summary>
    private object mss(wu A_0, abp A_1) {
        double sumOfSquares = 0d;
        double sum = 0d;
        int count = 0;
        for (int index = 0; index < A_0.ᜃ().Count; index++) {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value is bfq) {
                return value;
            }
            if (value is double) {
                double number = (double)value;
                sum += number;
                sumOfSquares += number * number;
                count++;
            } else if (value is System.Array) {
                // Only rows that are arrays are read, so the elements of a flat array are skipped.
                // Inside a row only double cells count, and a bfq cell is ignored rather than
                // returned.
                foreach (object row in (System.Array)value) {
                    if (!(row is System.Array)) {
                        continue;
                    }
                    foreach (object cell in (System.Array)row) {
                        if (cell is double) {
                            double number = (double)cell;
                            sum += number;
                            sumOfSquares += number * number;
                            count++;
                        }
                    }
                }
            }
        }
        // With n below 2 the denominator n(n−1) would be zero, so bfq.ᜀ is returned instead.
        if (count < 2) {
            return bfq.ᜀ;
        }
        double result = System.Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
        return result;
    }

    /// <summary>
    /// Population standard deviation using the same single pass as mss, but divided by n². For
    /// example, 2, 4 and 6 give (168−144)/9 ≈ 2.667, whose square root is about 1.633. No values
    /// returns bfq.ᜀ.
    /// </summary>
    private object mst(wu A_0, abp A_1) {
        double sumOfSquares = 0d;
        double sum = 0d;
        int count = 0;
        for (int index = 0; index < A_0.ᜃ().Count; index++) {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value is bfq) {
                return value;
            }
            if (value is double) {
                double number = (double)value;
                sum += number;
                sumOfSquares += number * number;
                count++;
            } else if (value is System.Array) {
                foreach (object row in (System.Array)value) {
                    if (!(row is System.Array)) {
                        continue;
                    }
                    foreach (object cell in (System.Array)row) {
                        if (cell is double) {
                            double number = (double)cell;
                            sum += number;
                            sumOfSquares += number * number;
                            count++;
                        }
                    }
                }
            }
        }
        if (count < 1) {
            return bfq.ᜀ;
        }
        double result = System.Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
        return result;
    }

    /// <summary>
    /// Adds the arguments after converting each with bbj.ᜁ. Null values are skipped, and a bfq from
    /// evaluation or conversion is returned.
    /// </summary>
    private object msu(wu A_0, abp A_1) {
        double total = 0d;
        for (int index = 0; index < A_0.ᜃ().Count; index++) {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value == null) {
                continue;
            }
            if (value is bfq) {
                return value;
            }
            bool flag = true;
            // The flag passed to bbj.ᜁ depends on how the argument is built. It is cleared when
            // the kind is sprᫀ.ᜂ or the first token byte is 11, 23, 29, 33 or 34. Any other first
            // byte above 23 skips the argument entirely, and other bytes up to 23 keep the flag
            // true.
            if (argument.ᜁ() != null) {
                sprᫀ kind = argument.ᜄ();
                if (kind == sprᫀ.ᜂ) {
                    flag = false;
                } else {
                    byte token = argument.ᜁ()[0];
                    if (token > 23u) {
                        if (token == 29 || token == 33 || token == 34) {
                            flag = false;
                        } else {
                            continue;
                        }
                    } else if (token == 11 || token == 23) {
                        flag = false;
                    }
                }
            }
            value = bbj.ᜁ(mrd, value, flag);
            if (value is bfq) {
                return value;
            }
            total += (double)value;
        }
        return total;
    }
}
