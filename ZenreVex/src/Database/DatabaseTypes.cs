using System;

namespace ZenreVex.Database
{
    /// <summary>
    /// Kinds of database that hands can be imported from; a set of them is a combination of flags.
    /// </summary>
    [Flags]
    public enum DatabaseTypes
    {
        None = 0,
        HM1 = 1,
        HM2 = 2,
        PT4 = 4,
        H2N2 = 8,
        H2N3 = 16
    }
}
