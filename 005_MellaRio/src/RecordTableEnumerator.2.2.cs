/*
 * Evaluates a numeric function call held in ws. Each argument node from ws.ᜃ() is evaluated
 * through ដ and unboxed into a double array. The name from ws.ᜀ() is then looked up in a shared
 * static table that maps keys to integer indices. A switch on that index either computes the
 * result inline or passes the arguments, by fixed position, to helper methods on sprᦛ, sprᲡ, spr᱇
 * and axr. An argument that evaluates to a bfh stops the work at once and is returned as is, while
 * a null name or a name missing from the table yields null.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮧ
{
    /// <summary>
    /// ws supplies both the argument list, through ws.ᜃ(), and the function name, through ws.ᜀ().
    /// crat is used only as the second argument to ដ for every argument. The result is boxed as
    /// object: a double or int from the inline cases, whatever a helper returns, a bfh member when
    /// input is rejected, or null.
    /// </summary>
    private object ᜎ(wn ws, abl crat)
    {
        // Holds one double per argument, in argument order, so values[k] is always the k-th
        // element of ws.ᜃ(); the switch below depends on that fixed order.
        double[] values;

        // STEP1: Get input parameters

        object value = default(object);

        // Sized from the argument count. With no arguments the array is empty, and every case from
        // 0 to 73 reads values[0], so an empty list with a known name throws
        // IndexOutOfRangeException.
        values = new double[ws.ᜃ().Count];
        // Arguments are evaluated left to right, so an earlier argument's bfh result hides any
        // later argument, which is then never evaluated.
        for (int i = 0; i < ws.ᜃ().Count; i++)
        {
            // Each element is cast to wn before evaluation; an element of another type throws
            // InvalidCastException here.
            value = ដ((wn)ws.ᜃ()[i], crat);
            // A bfh result short-circuits and is returned unchanged. Any other result must be a
            // boxed double: the unbox (double)value throws InvalidCastException for a boxed int or
            // other type, and NullReferenceException for null.
            if (!(value is bfh))
                values[i] = (double)value;
            else
                return value;
        }

        // STEP2: Calculate result from input parameters

        string name = ws.ᜀ();
        // The name is checked only after all arguments have been evaluated, so a bfh from an
        // argument takes precedence over a null name.
        if (name == null)
            return null;

        // Fills the shared static table on the first call; every later call reuses it. The keys
        // are the strings RecordTableEnumerator.b returns for each literal with 8, not the
        // literals themselves, so ws.ᜀ() must produce exactly that form. The default Dictionary
        // comparer is ordinal and case-sensitive. The capacity 74 equals the entry count, indices
        // 0 to 73. A duplicate key would make the collection initializer throw ArgumentException.
        if (spr៝.ᡒ == null)
            spr៝.ᡒ = new Dictionary<string, int>(74)
                          {
                              {
                                  RecordTableEnumerator.b(
                                  "ACOS",8),
                                  0
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ASIN",8),
                                  1
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ATAN",8),
                                  2
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ATAN2",8),
                                  3
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "RADIANS",8),
                                  4
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "DEGREES",8),
                                  5
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "COS",8),
                                  6
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "COSH",8),
                                  7
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SQRT",8),
                                  8
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SIN",8),
                                  9
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SINH",8),
                                  10
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "TAN",8),
                                  11
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "RAND",8),
                                  12
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "RANDBETWEEN",8),
                                  13
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "PI",8),
                                  14
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "EXP",8),
                                  15
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "LN",8),
                                  16
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "LOG",8),
                                  17
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "LOG10",8),
                                  18
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "POWER",8),
                                  19
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "DEGTODMS",8),
                                  20
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "DMSTODEG",8),
                                  21
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "DMS2TODEG",8),
                                  22
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "DMSTODEG2",8),
                                  23
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "DMSEXT",8),
                                  24
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "NORMSDIST",8),
                                  25
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "NORMSINV",8),
                                  26
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "FRACTION",8),
                                  27
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ROMANTOARABIC",8),
                                  28
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "IRR",8),
                                  29
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "NMRingInvestment",8),
                                  30
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "PAYMT",8),
                                  31
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "EFF_RATE",8),
                                  32
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "NOMIL",8),
                                  33
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "PV",8),
                                  34
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "FV",8),
                                  35
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "BondPrice1",8),
                                  36
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "BondPrice2",8),
                                  37
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ANNUITY",8),
                                  38
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "CHIDIST",8),
                                  39
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "CHIINV",8),
                                  40
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "CHITEST",8),
                                  41
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "FDIST",8),
                                  42
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "FTEST",8),
                                  43
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "TDIST",8),
                                  44
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "WEIBULL",8),
                                  45
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "NORMDIST",8),
                                  46
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "NORMINV",8),
                                  47
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ZTEST",8),
                                  48
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "CHOOSE",8),
                                  49
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "EUROCONVERT",8),
                                  50
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "MROUND",8),
                                  51
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "MULTINOMIAL",8),
                                  52
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "BINOMDIST",8),
                                  53
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "NEGBINOMDIST",8),
                                  54
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "CRITBINOM",8),
                                  55
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "POISSON",8),
                                  56
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ISEVEN",8),
                                  57
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "HYPGEOMDIST",8),
                                  58
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "CONFIDENCE",8),
                                  59
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ODD",8),
                                  60
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ISODD",8),
                                  61
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SUMXMY2",8),
                                  62
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SUMX2PY2",8),
                                  63
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SUMX2MY2",8),
                                  64
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ROMAN",8),
                                  65
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "ARABIC",8),
                                  66
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SPIRECOMBIN",8),
                                  67
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SPIREFACTDOUBLE",8),
                                  68
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "CEILINGPRECISE",8),
                                  69
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "CEILINGMATH",8),
                                  70
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SEC",8),
                                  71
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "SECH",8),
                                  72
                              },
                              {
                                  RecordTableEnumerator.b(
                                  "COT",8),
                                  73
                              },
                          };

        // Receives the case number stored beside the matched key.
        int index;
        // A name absent from the table returns null, the same result as a null name, so callers
        // cannot tell the two apart.
        if (!spr៝.ᡒ.TryGetValue(name, out index))
            return null;

        // Each case number is the value stored with a key above. Renumbering an entry or adding
        // one needs a matching case here, or the call falls to default and returns null. Positions
        // are read with no count check unless a case tests values.Length. Fewer arguments than a
        // case reads throws IndexOutOfRangeException, and extra arguments beyond those read are
        // ignored.
        switch (index)
        {
            // Needs at least six arguments. The second and third go through bpk.ᜀ with
            // mpu.ᜧ().mdd(), which is fetched anew for each conversion. The seventh, if present,
            // is truncated to int; otherwise 0 is passed.
            case 0:
                return sprᦛ.ᜁ(values[0],
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[2], mpu.ᜧ().mdd()),
                    values[3], values[4], values[5],
                    values.Length > 6 ? (int)values[6] : 0);
            // Same argument shape and requirements as case 0, but the arguments go to sprᦛ.ᜀ
            // instead of sprᦛ.ᜁ.
            case 1:
                return sprᦛ.ᜀ(values[0],
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[2], mpu.ᜧ().mdd()),
                    values[3], values[4], values[5],
                    values.Length > 6 ? (int)values[6] : 0);
            // Cases 2 to 5 share one shape: the first argument is passed as a double and the
            // second is truncated toward zero by the int cast, so 2.9 becomes 2 and -2.9 becomes
            // -2.
            case 2:
                return axr.ᜃ(values[0], (int)values[1]);
            // Same two-argument shape as case 2, sent to axr.ᜇ.
            case 3:
                return axr.ᜇ(values[0], (int)values[1]);
            // Same two-argument shape as case 2, sent to axr.ᜁ.
            case 4:
                return axr.ᜁ(values[0], (int)values[1]);
            // Same two-argument shape as case 2, sent to axr.ᜅ.
            case 5:
                return axr.ᜅ(values[0], (int)values[1]);
            // A single argument, cast to long, which drops any fractional part: 5.8 becomes 5.
            case 6:
                return axr.ᜈ((long)values[0]);
            // Cases 7 to 11 choose by argument count. With two or more arguments, a two-parameter
            // axr method gets the first as long and the second truncated to int; with exactly one,
            // a different one-parameter method is called.
            case 7:
                if (values.Length > 1)
                    return axr.ᜅ((long)values[0], (int)values[1]);
                return axr.ᜆ((long)values[0]);
            // Same count-based choice as case 7, using axr.ᜆ for two arguments and axr.ᜇ for one.
            case 8:
                if (values.Length > 1)
                    return axr.ᜆ((long)values[0], (int)values[1]);
                return axr.ᜇ((long)values[0]);
            // Same count-based choice as case 7, using axr.ᜄ for two arguments and axr.ᜅ for one.
            case 9:
                if (values.Length > 1)
                    return axr.ᜄ((long)values[0], (int)values[1]);
                return axr.ᜅ((long)values[0]);
            // Same count-based choice as case 7, using axr.ᜂ for two arguments and axr.ᜃ for one.
            case 10:
                if (values.Length > 1)
                    return axr.ᜂ((long)values[0], (int)values[1]);
                return axr.ᜃ((long)values[0]);
            // Same count-based choice as case 7, using axr.ᜃ for two arguments and axr.ᜄ for one.
            case 11:
                if (values.Length > 1)
                    return axr.ᜃ((long)values[0], (int)values[1]);
                return axr.ᜄ((long)values[0]);
            // Passes the first two arguments unchanged as doubles.
            case 12:
                return spr᱇.ᜀ(values[0], values[1]);
            // Needs three arguments; only the third is truncated to int.
            case 13:
                return sprᲡ.ᜀ(values[0], values[1], (int)values[2]);
            // Cases 14 to 19 share one shape and need at least three arguments. The first two are
            // converted through bpk.ᜀ, the third is truncated to int, and the optional fourth
            // defaults to 0.
            case 14:
                return sprᦛ.ᜅ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            // Same shape as case 14, sent to sprᦛ.ᜄ.
            case 15:
                return sprᦛ.ᜄ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            // Same shape as case 14, sent to sprᦛ.ᜃ.
            case 16:
                return sprᦛ.ᜃ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            // Same shape as case 14, sent to sprᦛ.ᜁ.
            case 17:
                return sprᦛ.ᜁ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            // Same shape as case 14, sent to sprᦛ.ᜀ.
            case 18:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            // Same shape as case 14, sent to sprᦛ.ᜂ.
            case 19:
                return sprᦛ.ᜂ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            // Validates before calling. The first three arguments must be positive, the fourth and
            // fifth at least 1, and the fourth no greater than the fifth; any failure returns
            // bfh.ᜅ. For example, 1,1,1,2,5 passes and 1,1,1,5,2 is rejected. The checks never
            // read values[5], but the call does, so six arguments are required.
            case 20:
                if (values[0] <= 0)
                    return bfh.ᜅ;
                if (values[1] <= 0)
                    return bfh.ᜅ;
                if (values[2] <= 0)
                    return bfh.ᜅ;
                if (values[3] < 1 || values[4] < 1)
                    return bfh.ᜅ;
                if (values[3] > values[4])
                    return bfh.ᜅ;
                return sprᦛ.ᜁ(values[0], values[1], values[2], values[3], values[4], values[5]);
            // Six doubles are passed with no validation, unlike case 20.
            case 21:
                return sprᦛ.ᜀ(values[0], values[1], values[2], values[3], values[4], values[5]);
            // The first argument is truncated to int; the second and third stay doubles.
            case 22:
                return sprᲡ.ᜀ((int)values[0], values[1], values[2]);
            // Computed inline as radians to degrees: π gives 180 and 1 gives about 57.2958. The
            // result is a boxed double.
            case 23:
                return values[0] * 180d / Math.PI;
            // Calls a two-parameter overload when a second argument exists, otherwise the
            // one-parameter axr.ᜄ.
            case 24:
                if (values.Length > 1)
                    return axr.ᜂ(values[0], values[1]);
                return axr.ᜄ(values[0]);
            // Needs at least four arguments. The first two are converted through bpk.ᜀ, the third
            // and fourth stay doubles, and the optional fifth is truncated to int or defaults to
            // 0.
            case 25:
                return sprᦛ.ᜂ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    values[2], values[3],
                    values.Length > 4 ? (int)values[4] : 0);
            // Two doubles, passed unchanged.
            case 26:
                return sprᦛ.ᜁ(values[0], values[1]);
            // Two doubles, passed unchanged, to sprᦛ.ᜀ.
            case 27:
                return sprᦛ.ᜀ(values[0], values[1]);
            // Needs at least five arguments. The first two are converted, the fifth is truncated,
            // and the optional sixth defaults to 0.
            case 28:
                return sprᦛ.ᜁ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    values[2], values[3], (int)values[4],
                    values.Length > 5 ? (int)values[5] : 0);
            // A single double, passed unchanged.
            case 29:
                return spr᱇.ᜁ(values[0]);
            // The second argument is truncated to int.
            case 30:
                return sprᦛ.ᜁ(values[0], (int)values[1]);
            // A second argument selects the two-parameter axr.ᜀ; otherwise axr.ᜂ is called with
            // one.
            case 31:
                if (values.Length > 1)
                    return axr.ᜀ(values[0], values[1]);
                return axr.ᜂ(values[0]);
            // A single double, passed unchanged.
            case 32:
                return axr.ᜁ(values[0]);
            // Negativity is checked before truncation, so -0.5 is rejected with bfh.ᜅ even though
            // it would truncate to 0. Zero and 2.7, which becomes 2, are accepted.
            case 33:
                if (values[0] < 0)
                    return bfh.ᜅ;
                return spr᱇.ᜀ((int)values[0]);
            // Same negative check and truncation as case 33, but the value goes to spr᱇.ᜁ.
            case 34:
                if (values[0] < 0)
                    return bfh.ᜅ;
                return spr᱇.ᜁ((int)values[0]);
            // Cases 35 to 37 each pass a single double unchanged to a different sprᲡ method.
            case 35:
                return sprᲡ.ᜂ(values[0]);
            case 36:
                return sprᲡ.ᜁ(values[0]);
            case 37:
                return sprᲡ.ᜀ(values[0]);
            // Two arguments select axr.ᜁ with two doubles; one argument selects axr.ᜃ.
            case 38:
                if (values.Length > 1)
                    return axr.ᜁ(values[0], values[1]);
                return axr.ᜃ(values[0]);
            // Four doubles, passed unchanged.
            case 39:
                return sprᲡ.ᜀ(values[0], values[1], values[2], values[3]);
            // Same shape as case 25: four required, the first two converted, and an optional fifth
            // int.
            case 40:
                return sprᦛ.ᜁ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    values[2], values[3],
                    values.Length > 4 ? (int)values[4] : 0);
            // Four doubles, passed unchanged, to sprᦛ.ᜀ.
            case 41:
                return sprᦛ.ᜀ(values[0], values[1], values[2], values[3]);
            // Computed inline as a logarithm. With one argument the base is 10, so 100 gives 2;
            // with two the second is the base, so 8 and 2 give 3. A negative number or base
            // returns bfh.ᜅ. Zero is not rejected and goes straight to Math.Log, which yields
            // negative infinity for a zero number and NaN for a base of 1.
            case 42:
                if (values[0] < 0)
                    return bfh.ᜅ;
                if (values.Length >= 2 && values[1] < 0)
                    return bfh.ᜅ;
                if (values.Length < 2)
                    return Math.Log(values[0], 10d);
                return Math.Log(values[0], values[1]);
            // Three doubles, passed unchanged.
            case 43:
                return sprᲡ.ᜂ(values[0], values[1], values[2]);
            // Three doubles, passed unchanged, to sprᲡ.ᜁ.
            case 44:
                return sprᲡ.ᜁ(values[0], values[1], values[2]);
            // Same shape as case 28: five required, the first two converted, the fifth truncated,
            // and an optional sixth.
            case 45:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    values[2], values[3], (int)values[4],
                    values.Length > 5 ? (int)values[5] : 0);
            // Three doubles, passed unchanged.
            case 46:
                return sprᲡ.ᜀ(values[0], values[1], values[2]);
            // The second argument is truncated to int.
            case 47:
                return sprᦛ.ᜀ(values[0], (int)values[1]);
            // Two or more arguments use the long and int overload of axr.ᜁ; one argument uses
            // axr.ᜂ with a long.
            case 48:
                if (values.Length > 1)
                    return axr.ᜁ((long)values[0], (int)values[1]);
                return axr.ᜂ((long)values[0]);
            // A single argument, truncated to long.
            case 49:
                return axr.ᜁ((long)values[0]);
            // Both branches call axr.ᜀ; the argument count alone picks the overload.
            case 50:
                if (values.Length > 1)
                    return axr.ᜀ((long)values[0], (int)values[1]);
                return axr.ᜀ((long)values[0]);
            // A single double, passed unchanged.
            case 51:
                return spr᱇.ᜀ(values[0]);
            // Needs at least eight arguments. The first four are converted through bpk.ᜀ, the
            // fifth and sixth stay doubles, the seventh and eighth are truncated to int, and the
            // optional ninth defaults to 0.
            case 52:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[2], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[3], mpu.ᜧ().mdd()), values[4], values[5],
                    (int)values[6], (int)values[7],
                    values.Length > 8 ? (int)values[8] : 0);
            // Same eight-argument shape as case 52, sent to sprᦛ.ᜁ.
            case 53:
                return sprᦛ.ᜁ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[2], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[3], mpu.ᜧ().mdd()), values[4], values[5],
                    (int)values[6], (int)values[7],
                    values.Length > 8 ? (int)values[8] : 0);
            // Needs at least seven arguments. The first three are converted, the fourth and fifth
            // stay doubles, the sixth and seventh are truncated, and the optional eighth defaults
            // to 0.
            case 54:
                return sprᦛ.ᜁ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[2], mpu.ᜧ().mdd()), values[3],
                    values[4], (int)values[5], (int)values[6],
                    values.Length > 7 ? (int)values[7] : 0);
            // Same seven-argument shape as case 54, sent to sprᦛ.ᜀ.
            case 55:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[2], mpu.ᜧ().mdd()), values[3],
                    values[4], (int)values[5], (int)values[6],
                    values.Length > 7 ? (int)values[7] : 0);
            // Two doubles, passed unchanged.
            case 56:
                return sprᲡ.ᜀ(values[0], values[1]);
            // Needs at least six arguments. The first two are converted, the fifth and sixth are
            // truncated, and the optional seventh defaults to 0.
            case 57:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()), values[2], values[3],
                    (int)values[4], (int)values[5],
                    values.Length > 6 ? (int)values[6] : 0);
            // Needs at least four arguments. The first two are converted, and the optional fifth
            // defaults to 0.
            case 58:
                return sprᦛ.ᜄ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()), values[2], values[3],
                    values.Length > 4 ? (int)values[4] : 0);
            // Needs at least five arguments. The first three are converted, and the optional sixth
            // defaults to 0.
            case 59:
                return sprᦛ.ᜁ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[2], mpu.ᜧ().mdd()), values[3], values[4],
                    values.Length > 5 ? (int)values[5] : 0);
            // Divides as doubles, then truncates toward zero: 7 and 2 give 3, and -7 and 2 give
            // -3. The result is a boxed int, not a double like the other inline cases.
            case 60:
                return (int)(values[0] / values[1]);
            // Computed inline as degrees to radians: 180 gives π.
            case 61:
                return values[0] * Math.PI / 180d;
            // A new Random is created on every call. The bounds are compared as doubles before
            // truncation, and Random.Next includes the lower bound and excludes the upper one. So
            // 1 and 6 give one of 1 to 5, equal bounds return that bound, and 2.1 with 2.5
            // truncates to Next(2, 2), which returns 2. The cast makes the boxed result a double.
            case 62:
                Random rand = new Random();
                if (values[0] > values[1])
                    return bfh.ᜅ;
                return (double)rand.Next((int)values[0], (int)values[1]);
            case 63:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()), values[2], values[3],
                    values.Length > 4 ? (int)values[4] : 0);
            // Truncates before the range check, so 3999.9 becomes 3999 and passes, and -0.5
            // becomes 0 and passes, while 4000 returns bfh.ᜈ. The optional second argument is also
            // truncated and defaults to 0.
            case 64:
                int number = (int)values[0];
                int form = 0;
                if (values.Length > 1)
                    form = (int)values[1];
                if (number < 0 || number > 3999)
                    return bfh.ᜈ;
                return spr᱇.ᜂ(number, form);
            // Computed inline as the square root of the number times π, so 4 gives about 3.545 and
            // 0 gives 0. A negative number returns bfh.ᜈ.
            case 65:
                if (values[0] < 0)
                    return bfh.ᜈ;
                return Math.Sqrt(values[0] * Math.PI);
            // Three doubles, passed unchanged.
            case 66:
                return sprᲡ.ᜃ(values[0], values[1], values[2]);
            // Cases 67 to 69 read exactly three arguments: the first two are converted through
            // bpk.ᜀ and the third stays a double.
            case 67:
                return sprᦛ.ᜂ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()), values[2]);
            // Same three-argument shape as case 67, sent to sprᦛ.ᜁ.
            case 68:
                return sprᦛ.ᜁ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()), values[2]);
            // Same three-argument shape as case 67, sent to sprᦛ.ᜀ.
            case 69:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()), values[2]);
            // The fourth argument becomes a bool: 0 gives false, and any other value, such as 0.5
            // or -1, gives true.
            case 70:
                return sprᲡ.ᜀ(values[0], values[1], values[2], values[3] != 0);
            // Needs at least six arguments. The first two are converted, the sixth is truncated,
            // and the optional seventh defaults to 0.
            case 71:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd())
                    , values[2], values[3], values[4], (int)values[5],
                    values.Length > 6 ? (int)values[6] : 0);
            // Needs at least four arguments. The first two are converted, and the optional fifth
            // defaults to 0.
            case 72:
                return sprᦛ.ᜃ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()), values[2], values[3],
                    values.Length > 4 ? (int)values[4] : 0);
            // Same shape as case 59: five required, the first three converted, and an optional
            // sixth.
            case 73:
                return sprᦛ.ᜀ(
                    bpk.ᜀ(values[0], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[1], mpu.ᜧ().mdd()),
                    bpk.ᜀ(values[2], mpu.ᜧ().mdd()), values[3], values[4],
                    values.Length > 5 ? (int)values[5] : 0);
            // Reached only if a table entry holds a number with no case above; the result is null,
            // as for an unknown name.
            default:
                return null;
        }
    }
}
