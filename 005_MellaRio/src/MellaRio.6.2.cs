internal partial struct sprᵣ {
    /// <summary>
    /// Static fields, so each holds one shared value that stays zero until assigned.
    /// </summary>
    public static int FirstCount;
    public static int ExtraSpacing;
    public static int ThirdCount;
}
