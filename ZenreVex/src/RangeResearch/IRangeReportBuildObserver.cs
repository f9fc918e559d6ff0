/*
 * Progress callbacks for building a range report. Finding players, saving and loading data each
 * get start and completion notifications, plus per-item events.
 */
namespace ZenreVex.RangeResearch;

public interface IRangeReportBuildObserver
{
	void OnFindingPlayersStarted();
	void OnFindingPlayersCompleted();
	void OnFindingPlayerProcessed();
	void OnPlayerFound();
	void OnSavingStarted();
	void OnSavingCompleted();
	void OnLoadingDataStarted();
	void OnPlayersDataLoaded();
	void OnLoadingDataCompleted();
}
