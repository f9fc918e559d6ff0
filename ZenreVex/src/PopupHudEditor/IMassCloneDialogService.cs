/*
 * Shows a dialog for a list of filter ids and returns its result.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public interface IMassCloneDialogService
    {
        MassCloneDialogResult ShowDialog(List<int> filters);
    }
}
