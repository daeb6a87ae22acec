namespace Chess2
{
    // A file is a column of the board, labelled a-h.
    public enum File
    {
        /// <summary>
        /// File a is ordinal 0, matching the first coordinate of Square used in setup.
        /// </summary>
        a,
        b,
        c,
        d,
        e,
        f,
        g,
        h,
    }
}
