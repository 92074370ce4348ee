internal partial class FilePassProfiles
{
    /// <summary>
    /// Builds nine AnimationStep objects against one context, keeps them in creation order in
    /// rowStile, then registers each with a new AnimationTimeline under its own SlotKind. Every
    /// call that differs between the four nine-item sets passes theme index 6 here. Sets B, C and D
    /// have the same steps and slots and pass 7, 8 and 9 instead, while the 0 and 1 indices stay
    /// fixed in all four.
    /// </summary>
    internal static AnimationTimeline CreateNineItemSetA(WorkbookContext context)
    {
        // item is only a cursor. Each new step is stored in the array before it is configured.
        // AnimationStep is a reference type, so the aafc calls that follow still change the object
        // held in the array.
        AnimationStep item = null;
        // The array is sized for exactly the nine steps below. A tenth store would throw
        // IndexOutOfRangeException, and a missing step would leave a null entry that ysz still
        // receives.
        AnimationStep[] rowStile = new AnimationStep[9];
        // Post-increment stores at the current value and then advances. The first step lands in
        // slot 0 and leaves the counter at 1, and the ninth lands in slot 8 and leaves it at 9,
        // the array length.
        int _xf_index = 0;

        // Steps 0 and 1 are configured identically, each with a single five-argument aafc call
        // whose first argument is 3. Only their SlotKind differs at the end: V_TOP_LEFT and
        // V_BOTTOM.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(3, "", MellaRio.ColorType.Theme, 6, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(3, "", MellaRio.ColorType.Theme, 6, 0d);
        // Steps 2 and 3 copy steps 0 and 1 but pass 5 as the first argument. They are registered
        // as V_BOTTOM_RIGHT and V_BOTTOM_LEFT.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(5, "", MellaRio.ColorType.Theme, 6, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(5, "", MellaRio.ColorType.Theme, 6, 0d);
        // Steps 4 to 7 each begin with aahr(true) on what aage returns, before any aafc call on
        // the step. Steps 4 and 5 add only a four-argument call with theme index 1 and become
        // V_RIGHT and V_LEFT.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        // Step 6 repeats steps 4 and 5, then adds the same five-argument call with first argument
        // 5 that steps 2 and 3 use. It is registered as V_TOP_MIDDLE.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 6, 0d);
        // Step 7 is the only step here that uses the StepKind3 overload. Its four-argument call
        // passes index 0 rather than 1, then calls with first arguments 1 and 2 pass the set's
        // index. It becomes V_TOP_RIGHT.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 0, 0d);
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(2, MellaRio.ColorType.Theme, 6, 0d);
        // Step 8 is built last and gets the most calls: one four-argument call with index 1, then
        // five-argument calls with first arguments 3, 4, 5 and 0, all passing 6. Because it lands
        // in slot 8, it is the step registered as V_TOP.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(3, "", MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(4, "", MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 6, 0d);

        // The timeline is created only after all nine steps are complete, so each step already has
        // every aafc call applied when ysz receives it.
        AnimationTimeline s_info = new AnimationTimeline(context.huw(), "");

        // Registration reads the array from the last slot to the first, which reverses creation
        // order. rowStile[8] goes to V_TOP and rowStile[0] to V_TOP_LEFT, and each call passes 1
        // as its middle argument. Reordering the steps above changes which SlotKind each step
        // receives.
        s_info.ysz(SlotKind.V_TOP, 1, rowStile[8]);
        s_info.ysz(SlotKind.V_TOP_RIGHT, 1, rowStile[7]);
        s_info.ysz(SlotKind.V_TOP_MIDDLE, 1, rowStile[6]);
        s_info.ysz(SlotKind.V_LEFT, 1, rowStile[5]);
        s_info.ysz(SlotKind.V_RIGHT, 1, rowStile[4]);
        s_info.ysz(SlotKind.V_BOTTOM_LEFT, 1, rowStile[3]);
        s_info.ysz(SlotKind.V_BOTTOM_RIGHT, 1, rowStile[2]);
        s_info.ysz(SlotKind.V_BOTTOM, 1, rowStile[1]);
        s_info.ysz(SlotKind.V_TOP_LEFT, 1, rowStile[0]);
        return s_info;
    }
    /// <summary>
    /// Same nine-step layout and slot mapping as CreateNineItemSetA, with 7 in place of 6 in every
    /// call that differs between the sets.
    /// </summary>
    internal static AnimationTimeline CreateNineItemSetB(WorkbookContext context)
    {
        AnimationStep item = null;
        AnimationStep[] rowStile = new AnimationStep[9];
        int _xf_index = 0;

        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(3, "", MellaRio.ColorType.Theme, 7, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(3, "", MellaRio.ColorType.Theme, 7, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(5, "", MellaRio.ColorType.Theme, 7, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(5, "", MellaRio.ColorType.Theme, 7, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        // As in set A, steps 4 to 7 call aage().aahr(true) first. Their four-argument call keeps
        // index 1 whatever the set.
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 7, 0d);
        // Step 7 keeps index 0 in its first four-argument call, while its calls with first
        // arguments 1 and 2 carry this set's 7.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 0, 0d);
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 7, 0d);
        item.aafc(2, MellaRio.ColorType.Theme, 7, 0d);
        // The last step again ends with first arguments 3, 4, 5 and 0, here all with 7, and still
        // receives V_TOP below.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(3, "", MellaRio.ColorType.Theme, 7, 0d);
        item.aafc(4, "", MellaRio.ColorType.Theme, 7, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 7, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 7, 0d);

        AnimationTimeline s_info = new AnimationTimeline(context.huw(), "");

        // The mapping matches the other nine-item sets slot for slot. A change to one set's order
        // has to be repeated in the others for them to stay aligned.
        s_info.ysz(SlotKind.V_TOP, 1, rowStile[8]);
        s_info.ysz(SlotKind.V_TOP_RIGHT, 1, rowStile[7]);
        s_info.ysz(SlotKind.V_TOP_MIDDLE, 1, rowStile[6]);
        s_info.ysz(SlotKind.V_LEFT, 1, rowStile[5]);
        s_info.ysz(SlotKind.V_RIGHT, 1, rowStile[4]);
        s_info.ysz(SlotKind.V_BOTTOM_LEFT, 1, rowStile[3]);
        s_info.ysz(SlotKind.V_BOTTOM_RIGHT, 1, rowStile[2]);
        s_info.ysz(SlotKind.V_BOTTOM, 1, rowStile[1]);
        s_info.ysz(SlotKind.V_TOP_LEFT, 1, rowStile[0]);
        return s_info;
    }
    /// <summary>
    /// Third nine-item variant, the same in structure as sets A and B, passing 8 wherever those
    /// pass 6 or 7.
    /// </summary>
    internal static AnimationTimeline CreateNineItemSetC(WorkbookContext context)
    {
        AnimationStep item = null;
        AnimationStep[] rowStile = new AnimationStep[9];
        int _xf_index = 0;

        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(3, "", MellaRio.ColorType.Theme, 8, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(3, "", MellaRio.ColorType.Theme, 8, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(5, "", MellaRio.ColorType.Theme, 8, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(5, "", MellaRio.ColorType.Theme, 8, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        // Steps 4 to 7 still start with aage().aahr(true). Only step 6 of these four also gets a
        // call with index 8.
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 8, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 0, 0d);
        // The StepKind3.Solid call sits between the index-0 call and the two calls with first
        // arguments 1 and 2, as in the other nine-item sets.
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 8, 0d);
        item.aafc(2, MellaRio.ColorType.Theme, 8, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(3, "", MellaRio.ColorType.Theme, 8, 0d);
        item.aafc(4, "", MellaRio.ColorType.Theme, 8, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 8, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 8, 0d);

        AnimationTimeline s_info = new AnimationTimeline(context.huw(), "");

        // Slot 8 again becomes V_TOP and slot 0 V_TOP_LEFT, so the step with four five-argument
        // calls holds the top slot.
        s_info.ysz(SlotKind.V_TOP, 1, rowStile[8]);
        s_info.ysz(SlotKind.V_TOP_RIGHT, 1, rowStile[7]);
        s_info.ysz(SlotKind.V_TOP_MIDDLE, 1, rowStile[6]);
        s_info.ysz(SlotKind.V_LEFT, 1, rowStile[5]);
        s_info.ysz(SlotKind.V_RIGHT, 1, rowStile[4]);
        s_info.ysz(SlotKind.V_BOTTOM_LEFT, 1, rowStile[3]);
        s_info.ysz(SlotKind.V_BOTTOM_RIGHT, 1, rowStile[2]);
        s_info.ysz(SlotKind.V_BOTTOM, 1, rowStile[1]);
        s_info.ysz(SlotKind.V_TOP_LEFT, 1, rowStile[0]);
        return s_info;
    }
    /// <summary>
    /// Fourth nine-item variant, passing 9 wherever the other sets pass 6, 7 or 8. All four sets
    /// therefore share their call sequence and differ in that single integer.
    /// </summary>
    internal static AnimationTimeline CreateNineItemSetD(WorkbookContext context)
    {
        AnimationStep item = null;
        AnimationStep[] rowStile = new AnimationStep[9];
        int _xf_index = 0;

        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        // The first two steps, which become V_TOP_LEFT and V_BOTTOM, each carry only one call,
        // with first argument 3 and index 9.
        item.aafc(3, "", MellaRio.ColorType.Theme, 9, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(3, "", MellaRio.ColorType.Theme, 9, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(5, "", MellaRio.ColorType.Theme, 9, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(5, "", MellaRio.ColorType.Theme, 9, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 9, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 0, 0d);
        // Only step 7 uses the StepKind3 overload, and its calls with first arguments 1 and 2 both
        // pass 9 with a zero double.
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 9, 0d);
        item.aafc(2, MellaRio.ColorType.Theme, 9, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(3, "", MellaRio.ColorType.Theme, 9, 0d);
        item.aafc(4, "", MellaRio.ColorType.Theme, 9, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 9, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 9, 0d);

        AnimationTimeline s_info = new AnimationTimeline(context.huw(), "");

        // Same reversed walk as the other nine-item sets: nine ysz calls, one per array slot.
        s_info.ysz(SlotKind.V_TOP, 1, rowStile[8]);
        s_info.ysz(SlotKind.V_TOP_RIGHT, 1, rowStile[7]);
        s_info.ysz(SlotKind.V_TOP_MIDDLE, 1, rowStile[6]);
        s_info.ysz(SlotKind.V_LEFT, 1, rowStile[5]);
        s_info.ysz(SlotKind.V_RIGHT, 1, rowStile[4]);
        s_info.ysz(SlotKind.V_BOTTOM_LEFT, 1, rowStile[3]);
        s_info.ysz(SlotKind.V_BOTTOM_RIGHT, 1, rowStile[2]);
        s_info.ysz(SlotKind.V_BOTTOM, 1, rowStile[1]);
        s_info.ysz(SlotKind.V_TOP_LEFT, 1, rowStile[0]);
        return s_info;
    }
    /// <summary>
    /// Builds seven steps and registers them under seven SlotKind values. The registration order
    /// matches the nine-item sets through V_BOTTOM_LEFT and then ends with V_BOTTOM. V_BOTTOM_RIGHT
    /// and V_TOP_LEFT are not registered at all.
    /// </summary>
    internal static AnimationTimeline CreateSevenItemSetA(WorkbookContext context)
    {
        AnimationStep item = null;
        // Sized to seven, so the counter finishes at 7 after the last store.
        AnimationStep[] rowStile = new AnimationStep[7];
        int _xf_index = 0;

        // Steps 0 and 1 both take the StepKind3.Solid overload and then calls with first arguments
        // 1 and 2. All four of these calls pass theme index 0 and the same negative double, where
        // the nine-item sets always pass 0d. The steps become V_BOTTOM and V_BOTTOM_LEFT.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 0, -0.1499984740745262);
        item.aafc(2, MellaRio.ColorType.Theme, 0, -0.1499984740745262);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 0, -0.1499984740745262);
        item.aafc(2, MellaRio.ColorType.Theme, 0, -0.1499984740745262);
        // Steps 2 to 5 open with aage().aahr(true) and a four-argument call with index 1, like
        // steps 4 to 7 of the nine-item sets. Steps 2 and 3 stop there and become V_RIGHT and
        // V_LEFT.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        // Step 4 adds a five-argument call with first argument 5 and becomes V_TOP_MIDDLE. Step 5
        // below adds one with first argument 0 instead and becomes V_TOP_RIGHT.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 1, 0d);
        // Step 6 gathers six five-argument calls with first arguments 3, 4, 5, 0, 8 and 7. Here
        // they pass index 1, although steps 0 and 1 pass index 0. The step is registered as V_TOP.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(3, "", MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(4, "", MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(8, "", MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(7, "", MellaRio.ColorType.Theme, 1, 0d);

        AnimationTimeline s_info = new AnimationTimeline(context.huw(), "");

        // The array is read from slot 6 down to slot 0, so the last and busiest step takes V_TOP.
        s_info.ysz(SlotKind.V_TOP, 1, rowStile[6]);
        s_info.ysz(SlotKind.V_TOP_RIGHT, 1, rowStile[5]);
        s_info.ysz(SlotKind.V_TOP_MIDDLE, 1, rowStile[4]);
        s_info.ysz(SlotKind.V_LEFT, 1, rowStile[3]);
        s_info.ysz(SlotKind.V_RIGHT, 1, rowStile[2]);
        s_info.ysz(SlotKind.V_BOTTOM_LEFT, 1, rowStile[1]);
        s_info.ysz(SlotKind.V_BOTTOM, 1, rowStile[0]);
        return s_info;
    }
    /// <summary>
    /// Same seven-step layout as CreateSevenItemSetA. Steps 0 and 1 pass theme index 4 and a
    /// positive double, the same value in all four of their ColorType calls. Every five-argument
    /// call passes 4 instead of 1.
    /// </summary>
    internal static AnimationTimeline CreateSevenItemSetB(WorkbookContext context)
    {
        AnimationStep item = null;
        AnimationStep[] rowStile = new AnimationStep[7];
        int _xf_index = 0;

        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 4, 0.7999816888943144);
        item.aafc(2, MellaRio.ColorType.Theme, 4, 0.7999816888943144);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 4, 0.7999816888943144);
        item.aafc(2, MellaRio.ColorType.Theme, 4, 0.7999816888943144);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        // The four-argument calls in steps 2 to 5 keep index 1 and 0d in every seven-item set.
        // Only the five-argument calls pick up the set's index.
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 4, 0d);
        // Step 5 adds a single five-argument call with first argument 0, which sets it apart from
        // step 4's call with first argument 5.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 4, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(3, "", MellaRio.ColorType.Theme, 4, 0d);
        item.aafc(4, "", MellaRio.ColorType.Theme, 4, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 4, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 4, 0d);
        item.aafc(8, "", MellaRio.ColorType.Theme, 4, 0d);
        item.aafc(7, "", MellaRio.ColorType.Theme, 4, 0d);

        AnimationTimeline s_info = new AnimationTimeline(context.huw(), "");

        // The slot mapping is identical to set A, so steps with the same position receive the same
        // SlotKind.
        s_info.ysz(SlotKind.V_TOP, 1, rowStile[6]);
        s_info.ysz(SlotKind.V_TOP_RIGHT, 1, rowStile[5]);
        s_info.ysz(SlotKind.V_TOP_MIDDLE, 1, rowStile[4]);
        s_info.ysz(SlotKind.V_LEFT, 1, rowStile[3]);
        s_info.ysz(SlotKind.V_RIGHT, 1, rowStile[2]);
        s_info.ysz(SlotKind.V_BOTTOM_LEFT, 1, rowStile[1]);
        s_info.ysz(SlotKind.V_BOTTOM, 1, rowStile[0]);
        return s_info;
    }
    /// <summary>
    /// Third seven-item variant, passing 5 where set B passes 4 and reusing set B's positive double
    /// for the first two steps.
    /// </summary>
    internal static AnimationTimeline CreateSevenItemSetC(WorkbookContext context)
    {
        AnimationStep item = null;
        AnimationStep[] rowStile = new AnimationStep[7];
        int _xf_index = 0;

        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        // As in every seven-item set, the two opening steps differ from the later ones by taking
        // the StepKind3.Solid overload.
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 5, 0.7999816888943144);
        item.aafc(2, MellaRio.ColorType.Theme, 5, 0.7999816888943144);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 5, 0.7999816888943144);
        item.aafc(2, MellaRio.ColorType.Theme, 5, 0.7999816888943144);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 5, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 5, 0d);
        // The final step again lists first arguments 3, 4, 5, 0, 8 and 7, all with index 5.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(3, "", MellaRio.ColorType.Theme, 5, 0d);
        item.aafc(4, "", MellaRio.ColorType.Theme, 5, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 5, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 5, 0d);
        item.aafc(8, "", MellaRio.ColorType.Theme, 5, 0d);
        item.aafc(7, "", MellaRio.ColorType.Theme, 5, 0d);

        AnimationTimeline s_info = new AnimationTimeline(context.huw(), "");

        // Seven registrations here, against nine in the nine-item sets.
        s_info.ysz(SlotKind.V_TOP, 1, rowStile[6]);
        s_info.ysz(SlotKind.V_TOP_RIGHT, 1, rowStile[5]);
        s_info.ysz(SlotKind.V_TOP_MIDDLE, 1, rowStile[4]);
        s_info.ysz(SlotKind.V_LEFT, 1, rowStile[3]);
        s_info.ysz(SlotKind.V_RIGHT, 1, rowStile[2]);
        s_info.ysz(SlotKind.V_BOTTOM_LEFT, 1, rowStile[1]);
        s_info.ysz(SlotKind.V_BOTTOM, 1, rowStile[0]);
        return s_info;
    }
    /// <summary>
    /// Fourth seven-item variant, passing index 6 with the same positive double as sets B and C. It
    /// shares index 6 with CreateNineItemSetA, but its steps and slots are laid out differently.
    /// </summary>
    internal static AnimationTimeline CreateSevenItemSetD(WorkbookContext context)
    {
        AnimationStep item = null;
        AnimationStep[] rowStile = new AnimationStep[7];
        int _xf_index = 0;

        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        // Steps 0 and 1 become V_BOTTOM and V_BOTTOM_LEFT, and each carries three calls.
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 6, 0.7999816888943144);
        item.aafc(2, MellaRio.ColorType.Theme, 6, 0.7999816888943144);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(StepKind3.Solid);
        item.aafc(1, MellaRio.ColorType.Theme, 6, 0.7999816888943144);
        item.aafc(2, MellaRio.ColorType.Theme, 6, 0.7999816888943144);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 6, 0d);
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aage().aahr(true);
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 6, 0d);
        // The last step receives V_TOP, and all of its five-argument calls pass index 6.
        item = new AnimationStep(context);
        rowStile[_xf_index++] = item;
        item.aafc(0, MellaRio.ColorType.Theme, 1, 0d);
        item.aafc(3, "", MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(4, "", MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(5, "", MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(0, "", MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(8, "", MellaRio.ColorType.Theme, 6, 0d);
        item.aafc(7, "", MellaRio.ColorType.Theme, 6, 0d);

        AnimationTimeline s_info = new AnimationTimeline(context.huw(), "");

        // Each ysz call again passes 1 as its middle argument, as in every builder here.
        s_info.ysz(SlotKind.V_TOP, 1, rowStile[6]);
        s_info.ysz(SlotKind.V_TOP_RIGHT, 1, rowStile[5]);
        s_info.ysz(SlotKind.V_TOP_MIDDLE, 1, rowStile[4]);
        s_info.ysz(SlotKind.V_LEFT, 1, rowStile[3]);
        s_info.ysz(SlotKind.V_RIGHT, 1, rowStile[2]);
        s_info.ysz(SlotKind.V_BOTTOM_LEFT, 1, rowStile[1]);
        s_info.ysz(SlotKind.V_BOTTOM, 1, rowStile[0]);
        return s_info;
    }
}
