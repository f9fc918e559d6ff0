namespace ZenreVex.Model
{
    /// <summary>
    /// A content that can be in its default state (then its cell stores no display options).
    /// </summary>
    public interface IHasIsDefault
    {
        bool IsDefault();
    }
}
