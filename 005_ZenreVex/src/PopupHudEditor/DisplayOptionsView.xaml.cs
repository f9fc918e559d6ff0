namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Interaction logic for DisplayOptionsView.xaml
	/// </summary>
	public partial class DisplayOptionsView
	{
		public DisplayOptionsView()
		{
			InitializeComponent();
		}
	}
}
