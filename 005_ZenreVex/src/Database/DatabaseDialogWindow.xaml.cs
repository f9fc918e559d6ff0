using System.Windows;
using System.Windows.Controls;
using ZenreVex.Database.Services;
using ZenreVex.Common;
using Npgsql;
using MaterialGglDesign;
using Common;
using ZenreVex.Telemetry;

namespace ZenreVex.Database
{
	/// <summary>
	/// Interaction logic for DatabaseDialogWindow.xaml
	/// </summary>
	public partial class DatabaseDialogWindow : MaterialWindow
	{
	}
}
