namespace Chess2
{
    // A rank is a row of the board, labelled 1-8.
    public enum Rank
    {
        /// <summary>
        /// Rank One is ordinal 0; in setup, light's back rank is row 0.
        /// </summary>
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
    }
}
