namespace CaveBottom
{
    /// <summary>
    /// The supported languages.
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// Declaration order sets the underlying values from 0 to 5, so reordering changes any
        /// stored numbers.
        /// </summary>
        German,
        Spanish,
        French,
        Italian,
        Japanese,
        English
    }
}
