/*
 * Serves as a FontBase that is driven by an EvalContext. It lazily computes and caches a total
 * from afoe values, either over a CellBlock's index range or at a single index. It also keeps two
 * FontDescriptors, tcn and tco, by comparing a snapshot of the current item with the target item
 * at index tqc(). Whenever tcn is replaced, Prepare runs. Whenever tco is set, tcr() follows. When
 * tpz().anwe() holds, both text overloads return fixed numbers instead of calling the base.
 */
#pragma warning disable 109

using System;

internal class TotalCalculator : FontBase
{
    private EvalContext context;

    /// <summary>
    /// A negative value means the total has not been computed yet. A total that sums to a negative
    /// number is therefore recomputed on every call.
    /// </summary>
    private double total = -1.0;

    internal TotalCalculator(EvalContext context) : base(false)
    {
        this.context = context;
    }

    protected override void Prepare()
    {
        // tcp is taken from context.tov().afpe().ssz() only when every link in that chain is
        // non-null. Otherwise the base preparation runs.
        if (context != null && context.tov() != null
            && context.tov().afpe() != null)
        {
            tcp = context.tov().afpe().ssz();
        }
        else
        {
            base.Prepare();
        }
    }

    public virtual int __n5feceb66ffc86f38d952786c(string text, char separator)
    {
        // When context.tpz().anwe() is true, this overload returns 0 without calling the base.
        if (context.tpz().anwe())
        {
            return 0;
        }

        return base.__n5feceb66ffc86f38d952786c(text, separator);
    }

    public override double __n4e07408562bedb8b60ce05c1()
    {
        if (total < 0.0)
        {
            // With a block, indexes run from lmd() up to but not including lmd()+llz(). Example:
            // lmd 4 and llz 3 sum afoe(4), afoe(5) and afoe(6).
            CellBlock block = context.trh();
            if (block != null)
            {
                int first = block.lmd();
                int end = first + block.llz();
                ArrayLookupSource source = context.tov();
                // The total starts at 0 before the loop, so an empty block caches 0.
                total = 0.0;
                for (int index = first; index < end; index++)
                {
                    total += source.afoe(index);
                }
            }
            else
            {
                // Without a block, the total is the single afoe value at tpd().
                total = context.tov().afoe(context.tpd());
            }
        }

        return total;
    }

    protected override int __n5feceb66ffc86f38d952786c(string text)
    {
        if (context.tpz().anwe())
        {
            // When tpz().anwe() is true, this overload returns 11 instead of the base result.
            return 11;
        }

        return base.__n5feceb66ffc86f38d952786c(text);
    }

    protected override bool __n5feceb66ffc86f38d952786c()
    {
        // Once tcn exists, the result rests only on tcn.jqi(tco). The snapshot comparison below
        // runs only while tcn is null.
        if (tcn != null)
        {
            return tcn.jqi(tco);
        }

        int index = context.tqc();
        // An index of 15, a negative index or one past ssp().Count ends the check with true, and
        // no descriptors are created.
        if (index == 15 || index < 0 || index >= context.tov().afpe().ssp().Count)
        {
            return true;
        }

        ItemRef current = context.tov().afpe().srb().aemn();
        ItemSnapshot currentSnapshot = current.anvt();
        ItemRef target = context.tov().afpe().ssp().aabv(index);
        ItemSnapshot targetSnapshot = target.anvs();
        // A target without an anvs() snapshot falls back to anvg(). The check returns true if that
        // fallback is null, is the current item itself, or also lacks a snapshot.
        if (targetSnapshot == null)
        {
            target = target.anvg();
            if (target == null || ReferenceEquals(target, current))
            {
                return true;
            }

            targetSnapshot = target.anvs();
            if (targetSnapshot == null)
            {
                return true;
            }
        }

        // If wuo or wtq differ, tcn is built from the current snapshot and Prepare runs. Then tco
        // is built from the target and tcr() runs. Returning false reports that descriptors were
        // set.
        if (targetSnapshot.wuo() != currentSnapshot.wuo() || targetSnapshot.wtq() != currentSnapshot.wtq())
        {
            tcn = new FontDescriptor(currentSnapshot.wtq(), currentSnapshot.wuf(), currentSnapshot.wuo(),
                true, (FontDescriptor)null);
            Prepare();
            tco = new FontDescriptor(targetSnapshot.wtq(), targetSnapshot.wuf(), targetSnapshot.wuo(),
                true, (FontDescriptor)null);
            tcr();
            return false;
        }

        // If only wuf differs, tcn gets SummaryFactory.acqu(wtq, wuo), and tco is built with that
        // same tcn.jql() value.
        if (targetSnapshot.wuf() != currentSnapshot.wuf())
        {
            tcn = new FontDescriptor(currentSnapshot.wtq(), currentSnapshot.wuf(), currentSnapshot.wuo(),
                SummaryFactory.acqu(currentSnapshot.wtq(), currentSnapshot.wuo()));
            Prepare();
            tco = new FontDescriptor(targetSnapshot.wtq(), targetSnapshot.wuf(), targetSnapshot.wuo(),
                tcn.jql());
            tcr();
            return false;
        }

        return true;
    }

    protected override void Apply()
    {
        // Rebuilds tcn from the current snapshot. tco is reused whole when its jqk, jqj and jqi
        // match the snapshot's wuo, wtq and wuf. Its jql() is reused when only wuo and wtq match
        // and jql() is non-null. Otherwise a fresh descriptor is built with true and null. Every
        // path ends with Prepare.
        ItemSnapshot current = context.tov().afpe().srb().aemn().anvt();
        if (tco != null && tco.jqk() == current.wuo() && tco.jqj() == current.wtq())
        {
            if (tco.jqi() == current.wuf())
            {
                tcn = tco;
                Prepare();
                return;
            }

            if (tco.jql() != null)
            {
                tcn = new FontDescriptor(current.wtq(), current.wuf(), current.wuo(), tco.jql());
                Prepare();
                return;
            }
        }

        tcn = new FontDescriptor(current.wtq(), current.wuf(), current.wuo(), true,
            (FontDescriptor)null);
        Prepare();
    }

    protected override void Refresh()
    {
        // Follows the same comparison as the check above, with two differences. A fallback target
        // that is missing, is the current item, or has no snapshot just leaves targetSnapshot
        // null, instead of returning.
        int index = context.tqc();
        if (index != 15 && index >= 0 && index < context.tov().afpe().ssp().Count)
        {
            ItemRef current = context.tov().afpe().srb().aemn();
            ItemSnapshot currentSnapshot = current.anvt();
            ItemRef target = context.tov().afpe().ssp().aabv(index);
            ItemSnapshot targetSnapshot = target.anvs();
            if (targetSnapshot == null)
            {
                target = target.anvg();
                if (target != null && !ReferenceEquals(target, current) && target.anvs() != null)
                {
                    targetSnapshot = target.anvs();
                }
            }

            if (targetSnapshot != null)
            {
                if (targetSnapshot.wuo() != currentSnapshot.wuo() || targetSnapshot.wtq() != currentSnapshot.wtq())
                {
                    // In the wuo/wtq mismatch case, an existing tcn is kept; a new one is built
                    // only when tcn is null.
                    if (tcn == null)
                    {
                        tcn = new FontDescriptor(currentSnapshot.wtq(), currentSnapshot.wuf(),
                            currentSnapshot.wuo(), true, (FontDescriptor)null);
                        Prepare();
                    }

                    tco = new FontDescriptor(targetSnapshot.wtq(), targetSnapshot.wuf(), targetSnapshot.wuo(),
                        true, (FontDescriptor)null);
                    tcr();
                    return;
                }

                if (targetSnapshot.wuf() != currentSnapshot.wuf())
                {
                    tcn = new FontDescriptor(currentSnapshot.wtq(), currentSnapshot.wuf(),
                        currentSnapshot.wuo(), SummaryFactory.acqu(
                            currentSnapshot.wtq(), currentSnapshot.wuo()));
                    Prepare();
                    tco = new FontDescriptor(targetSnapshot.wtq(), targetSnapshot.wuf(), targetSnapshot.wuo(),
                        tcn.jql());
                    tcr();
                    return;
                }
            }
        }

        // When no mismatch was found, tcn is created through Apply if needed. Then tco is pointed
        // at the same descriptor as tcn before tcr() runs.
        if (tcn == null)
        {
            Apply();
        }

        tco = tcn;
        tcr();
    }
}
