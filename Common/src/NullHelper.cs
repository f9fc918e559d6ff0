/*
 * Exposes one fixed string through a static property for shared use.
 */
namespace Common
{
    public class NullHelper
    {
        public static string NullComboStringValue { get { return "(None)"; } }
    }
}
