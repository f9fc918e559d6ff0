using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A popup: tabs of stat pages. Items and table cells may hold nested popups, and the
    /// GetAll* methods go through those too.
    /// </summary>
    [ProtoContract]
    public class Popup : ProtoObject
    {
        [ProtoMember(1)]
        public List<StatPage> StatPages = new List<StatPage>();

        public Popup()
        {
        }

        public Popup(IEnumerable<StatPage> statPages)
        {
            StatPages = statPages.ToList();
        }

        [ProtoMember(2, IsRequired = true)]
        public PopupTabsPlacement TabsPlacement;

        /// <summary>
        /// The popup's background colour, as "#AARRGGBB" text.
        /// </summary>
        [ProtoMember(3)]
        public string Background;

        [ProtoMember(4)]
        public bool IsSmallerTabsSize;

        public List<StatPageItem> GetAllStatPageItems()
        {
            var result = new List<StatPageItem>();
            foreach (var item in StatPages.SelectMany(x => x.Items))
            {
                result.Add(item);
                foreach (var popup in GetPopups(item.Content))
                    result.AddRange(popup.GetAllStatPageItems());
            }
            return result;
        }

        public List<StatsTableCell> GetAllCells()
        {
            var result = new List<StatsTableCell>();
            foreach (var item in StatPages.SelectMany(x => x.Items))
                foreach (var popup in GetPopups(item.Content))
                    result.AddRange(popup.GetAllCells());

            foreach (var table in StatPages.SelectMany(x => x.Items).Select(x => x.Content).OfType<StatsTable>())
                result.AddRange(table.Cells);

            return result;
        }

        /// <summary>The contents, of items and cells, nested popups' included, that show a filter.</summary>
        public List<IFilterContainer> GetAllFilterContainers()
        {
            return GetAllContents().OfType<IFilterContainer>().ToList();
        }

        public List<NotesContainer> GetAllNotesContainers()
        {
            return GetAllContents().OfType<NotesContainer>().ToList();
        }

        /// <summary>
        /// The notes containers, each id once (nested popups may show the same container again).
        /// </summary>
        public List<NotesContainer> GetAllNotesContainersDistinct()
        {
            return GetAllNotesContainers().GroupBy(x => x.Id).Select(x => x.First()).ToList();
        }

        private IEnumerable<ProtoObject> GetAllContents()
        {
            return GetAllStatPageItems().Select(x => x.Content).Concat(GetAllCells().Select(x => x.Content)).Where(x => x != null);
        }

        private static IEnumerable<Popup> GetPopups(ProtoObject content)
        {
            var popup = content as Popup;
            if (popup != null)
                yield return popup;

            var table = content as StatsTable;
            if (table != null)
                foreach (var nested in table.Cells.Select(x => x.Content).OfType<Popup>())
                    yield return nested;
        }
    }
}
