namespace SQLite
{
    public enum NotifyTableChangedAction
    {
        Insert,
        Update,
        Delete
    }

    /// <summary>
    /// Flags lets values combine, so None must stay zero for checks against it.
    /// </summary>
    [System.Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPK = 0x1,
        ImplicitIndex = 0x2,
        /// <summary>
        /// AllImplicit is the bitwise OR of ImplicitPK and ImplicitIndex, so 0x1 | 0x2 gives 0x3; a
        /// new flag must take a fresh bit such as 0x8.
        /// </summary>
        AllImplicit = 0x3,    // do both above

        AutoIncPK = 0x4     // force PK field to be auto inc
    }
}
