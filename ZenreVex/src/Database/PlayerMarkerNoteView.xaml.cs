namespace ZenreVex.Database
{
    /// <summary>
    /// A player's colour marker and a quick note; its DataContext is a PlayerMarkerNoteViewModel.
    /// </summary>
    public partial class PlayerMarkerNoteView
    {
        public PlayerMarkerNoteView()
        {
            InitializeComponent();
        }
    }
}
