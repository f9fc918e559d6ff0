using System.Threading.Tasks;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One of the sessions window's lists (cash or tournaments): loads the sessions of Players
    /// from Psd within ReportDateRange.
    /// </summary>
    public interface ISessionsViewModel
    {
        bool IsLoaded { get; set; }

        PlayersStatisticsData Psd { get; set; }

        IPlayersProvider Players { get; set; }

        ReportDateRange ReportDateRange { get; set; }

        Task Load();
    }
}
