/*
 * Copies an effect node's text run status into a document context by passing it to
 * ShapeHelper.aozq, filling up to three writers, and setting a result code and apgn.
 */
using System;

internal sealed class StatusConverter
{
    public StatusConverter()
    {
    }

    /// <summary>
    /// Throws InvalidOperationException if node or its arxg() is null, before touching context.
    /// </summary>
    public static void ApplyConfiguration(DocumentContext2 context, EffectNode2 node, BuildOptions options)
    {
        if (node == null)
        {
            throw new InvalidOperationException();
        }
        if (node.arxg() == null)
        {
            throw new InvalidOperationException();
        }
        TextRunInfo info = node.arxg();
        ShapeHelper.aozq(context.aphg(), node, info.tlh(), options);
        // Each writer is obtained only when its flag is set, and it receives two values from
        // tlf().
        if (info.tlf().ajdc())
        {
            ItemWriter firstWriter = context.apgo().Invoke();
            firstWriter.__n4ec9599fc203d176a301536c(info.tlf().ajct());
            firstWriter.alsu(info.tlf().ajcv());
        }
        if (info.tlf().ajdd())
        {
            ItemWriter secondWriter = context.apgs().Invoke();
            secondWriter.__n4ec9599fc203d176a301536c(info.tlf().ajcx());
            secondWriter.alsu(info.tlf().ajcy());
        }
        if (info.tlf().ajdf())
        {
            ItemWriter thirdWriter = context.apgv().Invoke();
            thirdWriter.__n4ec9599fc203d176a301536c(info.tlf().ajcz());
            thirdWriter.alsu(info.tlf().ajdb());
        }
        context.__n4ec9599fc203d176a301536c(StatusConverter.ToResultCode(info.tlf().ajda()));
        context.apgn((info.tlg() == null) ? null : info.tlg().aozn());
    }

    /// <summary>
    /// Maps 0 and 1 to Default and 2 to Alternate; any other value, such as 7, gives Undefined.
    /// </summary>
    private static ResultCode ToResultCode(uint value)
    {
        switch (value)
        {
            case 0u:
            case 1u:
                return ResultCode.Default;
            case 2u:
                return ResultCode.Alternate;
        }
        return ResultCode.Undefined;
    }
}
