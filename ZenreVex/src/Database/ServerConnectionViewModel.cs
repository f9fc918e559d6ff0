/*
 * Holds an editable host, port, user and password for a server connection, along with status flags
 * for a connection test, and raises a property change on every set. SetModel and GetModel copy
 * these four fields between a ServerConnection and the view model. ConnectCommand runs TryConnect
 * on a task, then sets IsConnected, IsConnecting and ErrorMsg. On success it raises Connected; on
 * failure it stores the exception's message.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;


namespace ZenreVex.Database
{
	public class ServerConnectionViewModel : ViewModelBase<ServerConnection>
	{
		public ServerConnectionViewModel(ServerConnection model, Boolean setModel = true, Object parent = null)
			: base(model, setModel, parent)
		{

		}

		public override void SetModel(ServerConnection model)
		{
			this.Host = model.Host;
			this.Port = model.Port;
			this.Username = model.User;
			this.Password = model.Password;
		}

		public override ServerConnection GetModel(ServerConnection model)
		{
			model.Host = this.Host;
			model.Port = this.Port;
			model.User = this.Username;
			model.Password = this.Password;

			return model;
		}

		#region Public properties

		/// <summary>
		/// The handler starts as an empty lambda, so calling Connected with no subscribers does not
		/// throw.
		/// </summary>
		public event Action Connected = () => { };


		private Boolean _isConnected;
		public Boolean IsConnected
		{
			get { return this._isConnected; }
			set
			{
				this._isConnected = value;
				RaisePropertyChanged("IsConnected");
			}
		}

		private String _errorMsg;
		public String ErrorMsg
		{
			get { return this._errorMsg; }
			set
			{
				this._errorMsg = value;
				RaisePropertyChanged("ErrorMsg");
			}
		}

		private String _host;

		public String Host
		{
			get { return this._host; }
			set
			{
				this._host = value;
				RaisePropertyChanged("Host");
			}
		}

		private Int32 _port;

		public Int32 Port
		{
			get { return this._port; }
			set
			{
				this._port = value;
				RaisePropertyChanged("Port");
			}
		}

		private String _username;

		public String Username
		{
			get { return this._username; }
			set
			{
				this._username = value;
				RaisePropertyChanged("Username");
			}
		}

		private String _password;

		public String Password
		{
			get { return this._password; }
			set
			{
				this._password = value;
				RaisePropertyChanged("Password");
			}
		}

		private Boolean _isConnecting;


		public Boolean IsConnecting
		{
			get { return this._isConnecting; }
			set
			{
				this._isConnecting = value;
				RaisePropertyChanged("IsConnecting");
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// Each read of this property builds a new RelayCommand. The command can run only while
		/// host, username and password are non-blank and the port is not zero.
		/// </summary>
		public ICommand ConnectCommand => new RelayCommand(async () =>
			{
				try
				{
					IsConnecting = true;
					var isConnected = await Task.Factory.StartNew(TryConnect);

					IsConnected = isConnected;
					IsConnecting = false;
					// A successful attempt clears any message left by an earlier failure.
					ErrorMsg = null;

					if (!IsConnected)
						return;

					this.Connected();
				}
				catch (Exception e)
				{
					IsConnected = false;
					IsConnecting = false;
					ErrorMsg = e.Message;
				}
			},
			() =>
			{
				if (String.IsNullOrWhiteSpace(this.Host)) return false;

				if (String.IsNullOrWhiteSpace(this.Username)) return false;

				if (String.IsNullOrWhiteSpace(this.Password)) return false;

				return this.Port != 0;
			});

		#endregion

		#region Public methods

		/// <summary>
		/// Returns true once a connection has opened and been disposed. A failure comes out as an
		/// exception, which ConnectCommand catches.
		/// </summary>
		public Boolean TryConnect()
		{
			using (GetModel().Open()) { }

			return true;
		}

		#endregion
	}
}
