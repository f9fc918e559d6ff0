using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player's colour marker and a quick note (text, the hand at hand, or both), as the player's popup and the
    /// players list's rows offer them (PlayerMarkerNoteView). The markers and note groups are listed by name.
    /// </summary>
    public class PlayerMarkerNoteViewModel : ObservableObject
    {
        private readonly NicknameRoom player;
        private readonly Hand hand;
        private List<KeyValuePair<string, NoteGroup>> noteGroups;
        private NoteGroup noteGroup;
        private string quickNoteText;

        /// <param name="noteGroups">The note groups a quick note can go to; null for those of the saved popup
        /// profiles.</param>
        /// <param name="hand">The hand a quick note can take; null for none.</param>
        public PlayerMarkerNoteViewModel(NicknameRoom player, IEnumerable<NoteGroup> noteGroups, Hand hand)
        {
            this.player = player;
            this.hand = hand;
            this.noteGroups = noteGroups?.Select(x => new KeyValuePair<string, NoteGroup>(x.Title, x)).ToList();
        }

        public List<KeyValuePair<string, ColorMarker>> ColorMarkers =>
            ConfigColorMarkers.I.ColorMarkers.Select(x => new KeyValuePair<string, ColorMarker>(x.Name, x)).ToList();

        /// <summary>The marker the user set on the player, null for none; a marker set here is kept.</summary>
        public ColorMarker ColorMarker
        {
            get
            {
                var marker = Workflow.Get<IColorMarkersProvider>().GetMarkerSetByUser(player);
                return marker == null ? null : ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == marker.Id);
            }
            set
            {
                // A combo box whose items are renewed may set none.
                if (value == null)
                    return;
                Workflow.Get<IColorMarkersProvider>().SetMarker(player, value);
                RaisePropertyChanged();
            }
        }

        public List<KeyValuePair<string, NoteGroup>> NoteGroups => noteGroups ?? (noteGroups = Workflow.Get<Repository<PopupProfile>>().ListObjects
            .SelectMany(x => x.Popup.GetAllNotesContainersDistinct()).GroupBy(x => x.Id).Select(x => new KeyValuePair<string, NoteGroup>(x.First().NoteGroupTitle, x.First().NoteGroup)).ToList());

        /// <summary>The group a quick note goes to; the first one until the user picks another.</summary>
        public NoteGroup NoteGroup
        {
            get { return noteGroup ?? (noteGroup = NoteGroups.Select(x => x.Value).FirstOrDefault()); }
            set
            {
                noteGroup = value;
                RaisePropertyChanged();
            }
        }

        public string QuickNoteText
        {
            get { return quickNoteText; }
            set
            {
                quickNoteText = value;
                RaisePropertyChanged();
            }
        }

        public bool HasHand => hand != null;

        public bool IsHandIncluded { get; set; }

        public ICommand AddQuickNoteCommand => new RelayCommand(() =>
        {
            Workflow.Get<QuickNotesService>().AddQuickNote(player, NoteGroup, QuickNoteText, IsHandIncluded ? hand : null);
            QuickNoteText = null;
        }, () => NoteGroup != null && (!string.IsNullOrWhiteSpace(QuickNoteText) || IsHandIncluded && HasHand));
    }
}
