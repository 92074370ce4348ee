namespace Spire.Spreadsheet.Forms
{
    enum ScrollMode
    {
        /// <summary>
        /// 按下pagedown
        /// </summary>
        PAGEDOWN = 0,
        /// <summary>
        /// 按下下键
        /// </summary>
        KEYDOWN = 1,
        /// <summary>
        /// 按下右键
        /// </summary>
        KEYRIGHT = 2,
        KEYENTER = 4,
    }
}
