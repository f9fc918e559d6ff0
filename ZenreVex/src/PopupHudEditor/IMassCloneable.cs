/*
 * Clones from dialog choices, a parent and a helper, returning a view model.
 */
using Common;

namespace ZenreVex.PopupHudEditor
{
    public interface IMassCloneable
    {
        ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
    }
}
