/*
 * Receives either a custom T value or a Template of T when a dialog applies one; T must be a
 * reference type.
 */
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public interface ITemplatedEntityDialogObserver<T> where T : class
    {
        void OnApplyCustomEntityExecute(T customValue);
        void OnApplyTemplateExecute(Template<T> template);
    }
}
