/*
 * Resolves IRegHelper from Workflow on first access and reuses it afterwards.
 */
using Common;

namespace ZenreVex.Database
{
	public class RegHelperProvider
	{
		static IRegHelper reg;

		public static IRegHelper Current => reg ?? (reg = Workflow.Get<IRegHelper>());
	}
}
