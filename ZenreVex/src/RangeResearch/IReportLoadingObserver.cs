/*
 * Single callback the loader calls for each player's loaded data.
 */
namespace ZenreVex.RangeResearch;

public interface IReportLoadingObserver
{
	void OnPlayerDataLoaded();
}
