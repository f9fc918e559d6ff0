using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The look of a replayer table: its folder of images (RootDir), the chip denominations, and
    /// where things sit, as fractions of the replayer's size.
    /// </summary>
    public class ReplayerProfile
    {
        /// <summary>
        /// The folder of the profile's images (table.png and the chips' files), relative to the
        /// program's folder.
        /// </summary>
        public string RootDir { get; set; }

        public List<ReplayerChip> Chips;
        public int MaxChipHeapsInPot = 6;
        public int MaxChipHeapsInBet = 3;
        public int MaxChipsInHeap = 10;

        public double BoardCardWidth = 0.06;
        public Point BoardTopLeftCorner = new Point(0.33, 0.42);
        public Point PotTopLeftCorner = new Point(0.45, 0.34);
        public Point PotChipsStartPoint = new Point(0.47, 0.6);
        public double ChipWidth = 0.025;
        public double ColorMarkerWidth = 0.015;

        /// <summary>
        /// Seats stand on an ellipse around TableCenter with these radii; a bet lies BetDistance of
        /// the way from the seat to the centre.
        /// </summary>
        public Point TableCenter = new Point(0.5, 0.47);
        public double TableRadiusX = 0.4;
        public double TableRadiusY = 0.36;
        public double SeatWidth = 0.14;
        public double SeatHeight = 0.1;
        public double BetDistance = 0.35;
        public double CardWidth = 0.045;

        public string TableImagePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDir, "table.png");

        public static readonly List<ReplayerProfile> AvailableProfiles = new List<ReplayerProfile>
        {
            new ReplayerProfile
            {
                RootDir = Path.Combine("Replayers", "Default"),
                Chips = new[] { 0.01, 0.05, 0.25, 1, 5, 25, 100, 500, 1000, 5000, 25000, 100000 }
                    .Select(x => new ReplayerChip { Value = x, FileName = "chip_" + x + ".png" }).ToList()
            }
        };

        /// <summary>
        /// The profile chosen for the room (ConfigReplayer.ReplayersForRooms), else the first one.
        /// </summary>
        public static ReplayerProfile GetForRoom(Rooms room)
        {
            ConfigReplayer.I.ReplayersForRooms.TryGetValue(room, out var rootDir);
            return AvailableProfiles.FirstOrDefault(x => x.RootDir == rootDir) ?? AvailableProfiles[0];
        }
    }
}
