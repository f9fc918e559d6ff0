using System.Windows;
using System.Windows.Controls;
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
		private readonly ServerConnectionViewModel serverConnection;

		/// <summary>
		/// Edits a copy of the configured server connection; ConfigDbServer changes only on OK.
		/// </summary>
		public DatabaseDialogWindow()
		{
			InitializeComponent();

			var sc = ConfigDbServer.I.ServerConnection;
			serverConnection = new ServerConnectionViewModel(new ServerConnection { Host = sc.Host, Port = sc.Port, User = sc.User, Password = sc.Password });
			serverConnection.Connected += OnConnected;
			PasswordBox.Password = sc.Password;
			DatabasesComboBox.Text = ConfigDbServer.I.DatabaseName;
			DataContext = serverConnection;
		}

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			serverConnection.Password = PasswordBox.Password;
		}

		/// <summary>
		/// After a good test connection, offers the server's databases to choose from; a new name
		/// may be typed as well.
		/// </summary>
		private void OnConnected()
		{
			var text = DatabasesComboBox.Text;
			DatabasesComboBox.Items.Clear();
			try
			{
				using (var conn = serverConnection.GetModel().Open())
				using (var cmd = new NpgsqlCommand("SELECT datname FROM pg_database WHERE NOT datistemplate ORDER BY datname", conn))
				using (var dr = cmd.ExecuteReader())
				{
					while (dr.Read())
						DatabasesComboBox.Items.Add(dr.GetString(0));
				}
			}
			catch (NpgsqlException e)
			{
				LogSessions.Database.LogException("in DatabaseDialogWindow.OnConnected", e);
				serverConnection.ErrorMsg = e.Message;
			}
			DatabasesComboBox.Text = text;
		}

		/// <summary>Makes the chosen database where missing and saves it with the connection into ConfigDbServer.</summary>
		private void OnOkClick(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(DatabasesComboBox.Text))
				return;

			try
			{
				DatabaseModule.SwitchDatabase(serverConnection.GetModel(), DatabasesComboBox.Text.Trim());
			}
			catch (NpgsqlException ex)
			{
				LogSessions.Database.LogException("in DatabaseDialogWindow.OnOkClick", ex);
				serverConnection.ErrorMsg = ex.Message;
				return;
			}
			DialogResult = true;
		}
	}
}
