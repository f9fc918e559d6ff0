/*
 * Two interfaces, each with one method that takes nothing and returns nothing.
 */
namespace Common
{
    public interface IParentWindowClosingObserver
    {
        void OnParentWindowClosing();
    }

    public interface IParentWindowLoadedObserver
    {
        void OnParentWindowLoaded();
    }
}
