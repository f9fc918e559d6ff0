/*
 * Saves range reports, then loads, checks, deletes or reads their headers by report id. Loading
 * also takes a game type option id and an observer.
 */
namespace ZenreVex.RangeResearch;

public interface IRangeResearchDbService
{
	void SaveReport(RangeReportResult result);
	RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer);
	bool HasData(int reportId);
	void DeleteReport(int reportId);
	RangeReportResultHeader GetReportHeader(int reportId);
}
