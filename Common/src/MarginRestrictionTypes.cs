/*
 * An enum with two values, None and LeftTop.
 */
namespace Common
{
    public enum MarginRestrictionTypes
    {
        None,
        LeftTop
    }
}
