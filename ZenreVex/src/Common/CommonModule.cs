/*
 * Initialize registers one shared service instance per interface with Workflow, so later lookups
 * by those interfaces return these objects.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public class CommonModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            Workflow.RegisterInstance<IMultiEntityDialogService>(new MultiEntityDialogService());

            Workflow.RegisterInstance<ISearchEntityService<Filter>>(new SearchMultiEntityService<Filter>());
            // Filter gets a dedicated editor class, while Badge and ExpressionStat below reuse the
            // generic editor.
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditorSevice());

            // The generic editor receives a factory that wraps each entity in its view model.
            Workflow.RegisterInstance<IMultiEntityEditorService<Badge>>(new MultiEntityEditorService<Badge, BadgeViewModel>(x => new BadgeViewModel(x)));

            Workflow.RegisterInstance<IMultiEntityEditorService<ExpressionStat>>(new MultiEntityEditorService<ExpressionStat, ExpressionStatViewModel>(x => new ExpressionStatViewModel(x)));
        }
    }
}
