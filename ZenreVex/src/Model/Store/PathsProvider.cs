using System;
using System.Collections.Generic;
using System.IO;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>
    /// Where the program keeps its saved entities: one folder per kind under the program's data
    /// folder in the user's application data, each kind with its own file extension; packed
    /// (locked) copies use a locked extension.
    /// </summary>
    public static class PathsProvider
    {
        /// <summary>
        /// The program's data folder; tests point it at a folder of their own.
        /// </summary>
        public static string DataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CalsaLia");

        private static readonly Dictionary<Type, string[]> Kinds = new Dictionary<Type, string[]>
        {
            { typeof(Filter), new[] { "Filters", ".flt" } },
            { typeof(FilterGroup), new[] { "FilterGroups", ".fgr" } },
            { typeof(HudProfile), new[] { "HudProfiles", ".hud" } },
            { typeof(PopupProfile), new[] { "PopupProfiles", ".pop" } },
            { typeof(PlayerTypeProfile), new[] { "PlayerTypeProfiles", ".ptp" } },
            { typeof(Template<BorderOptions>), new[] { "Templates" + Path.DirectorySeparatorChar + "Borders", ".tbr" } },
            { typeof(Template<FontOptions>), new[] { "Templates" + Path.DirectorySeparatorChar + "Fonts", ".tfn" } },
            { typeof(Template<CellBackground>), new[] { "Templates" + Path.DirectorySeparatorChar + "Backgrounds", ".tbg" } },
            { typeof(ExpressionStat), new[] { "ExpressionStats", ".exs" } },
            { typeof(Badge), new[] { "Badges", ".bdg" } },
            { typeof(RangeResearch.RangeReport), new[] { "RangeReports", ".rrp" } },
            { typeof(PlayerAlias), new[] { "PlayerAliases", ".als" } },
        };

        public static string MarkedHandsDir
        {
            get { return Path.Combine(DataDirectory, "MarkedHands"); }
        }

        /// <summary>
        /// The folder of T relative to the data folder, starting with a separator.
        /// </summary>
        public static string GetRelativeDir<T>()
        {
            string[] kind;
            return Path.DirectorySeparatorChar + (Kinds.TryGetValue(typeof(T), out kind) ? kind[0] : typeof(T).Name);
        }

        public static string GetAbsoluteDir<T>()
        {
            return DataDirectory + GetRelativeDir<T>();
        }

        public static string GetExtension<T>()
        {
            string[] kind;
            return Kinds.TryGetValue(typeof(T), out kind) ? kind[1] : ".dat";
        }

        /// <summary>
        /// ".flt" gives ".lflt": a locked file never matches the plain extension's search pattern.
        /// </summary>
        public static string GetExtensionLocked<T>()
        {
            return ".l" + GetExtension<T>().Substring(1);
        }
    }
}
