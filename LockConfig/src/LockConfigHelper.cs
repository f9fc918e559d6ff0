/*
 * Builds a named pack folder from the user's filter, HUD profile and popup profile files. Each
 * file is stamped with the pack identity and the chosen restrictions, then written under the pack
 * folder. The three passes run in turn with the same pattern: create the source directory if
 * absent, list files recursively, load each one, skip the ones that don't qualify, change it and
 * save it to a mirrored path. Only filters are serialized and encrypted here. Each pass counts the
 * items it wrote, and the counts are returned together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using ClientServerCommon;

namespace LockConfig
{
    public class LockConfigHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            // For example, PackName "Pro" and PackId "7" give the folder "Pro[7]" under the
            // current directory.
            var currentDir = Path.Combine(Environment.CurrentDirectory, string.Format("{0}[{1}]", options.PackName, options.PackId));
            // Removing the folder first keeps files from an earlier run for the same pack out of
            // the new output.
            DirectoryHelper.DeleteIfExists(currentDir);

            // The paths are joined by plain concatenation, not Path.Combine, so any separator must
            // come from what GetRelativeDir returns.
            var fileDir = $"{currentDir}{PathsProvider.GetRelativeDir<Filter>()}";
            var hudDir = $"{currentDir}{PathsProvider.GetRelativeDir<HudProfile>()}";
            var popupDir = $"{currentDir}{PathsProvider.GetRelativeDir<PopupProfile>()}";
            DirectoryHelper.CreateIfNotExists(fileDir);

            // Proto metadata is loaded before any profile is loaded or serialized below.
            ModelModule.LoadProtoMetadata();

            var filtersLocked = 0;
            // Holds the Ids already written, so a second file with the same Id is skipped and each
            // Id is counted once.
            var lockedFilters = new HashSet<int>();
            {
                // The source directory is created first because Directory.GetFiles throws when the
                // directory is missing.
                DirectoryHelper.CreateIfNotExists(PathsProvider.GetAbsoluteDir<Filter>());
                var filterPaths = Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), $"*{PathsProvider.GetExtension<Filter>()}", SearchOption.AllDirectories);
                for (var i = 0; i < filterPaths.Length; i++)
                {
                    var filterPath = filterPaths[i];
                    var filter = new SaveLoadObjectProto().LoadObject<Filter>(filterPath);
                    // Null loads, base items, already locked items and repeated Ids are passed
                    // over.
                    if (filter == null || filter.IsBase || filter.IsLocked || lockedFilters.Contains(filter.Id))
                        continue;

                    filter.PackId = options.PackId;
                    filter.PackName = options.PackName;
                    // A null limit adds no hand option, so the filter stays unrestricted on that
                    // value.
                    if (options.MaxBb != null)
                        filter.HandOptions.Add(HandOptionParameters.BBHiddenRight, options.MaxBb.Value);

                    if (options.MaxBuyIn != null)
                        filter.HandOptions.Add(HandOptionParameters.BuyInHiddenRight, options.MaxBuyIn.Value);

                    if (options.HideAutoDescriptions)
                        filter.IsAutoDescriptionHidden = true;

                    if (options.HideFiltersInEditor)
                        filter.IsHiddenInEditor = true;

                    // The source root is replaced by the pack's filter folder and the extension by
                    // the locked extension, which keeps the subfolder layout.
                    var filterPath2 = filterPath.Replace(PathsProvider.GetAbsoluteDir<Filter>(), fileDir).Replace(PathsProvider.GetExtension<Filter>(), PathsProvider.GetExtensionLocked<Filter>());
                    DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(filterPath2));
                    // The filter is serialized to bytes and encrypted with the shared pack Key and
                    // IV before it is written.
                    File.WriteAllBytes(filterPath2, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(filter), PacksProvider.Key, PacksProvider.IV));

                    lockedFilters.Add(filter.Id);
                    filtersLocked++;
                }
            }

            var hudsLocked = 0;
            var lockedHuds = new HashSet<int>();
            {
                DirectoryHelper.CreateIfNotExists(PathsProvider.GetAbsoluteDir<HudProfile>());
                var hudPaths = Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(), $"*{PathsProvider.GetExtension<HudProfile>()}", SearchOption.AllDirectories);
                for (var i = 0; i < hudPaths.Length; i++)
                {
                    var hudPath = hudPaths[i];
                    var hud = new SaveLoadObjectProto().LoadObject<HudProfile>(hudPath);
                    if (hud == null || hud.IsBase || hud.IsLocked || lockedHuds.Contains(hud.Id))
                        continue;

                    hud.PackId = options.PackId;
                    hud.PackName = options.PackName;

                    // Hiding the whole profile takes precedence, so display options are only
                    // hidden when the profile itself stays visible.
                    if (options.HideHudsPopupsInEditor)
                        hud.IsHiddenInEditor = true;
                    else if (options.HideDisplayOptionsInHudEditor)
                    {
                        // Every cell and stat page item of the profile's popup gets the flag.
                        hud.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                        hud.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                    }

                    // Only the root directory changes and the extension is kept, unlike filters.
                    var hudPath2 = hudPath.Replace(PathsProvider.GetAbsoluteDir<HudProfile>(), hudDir);
                    new SaveLoadObjectProto().SaveObject(hudPath2, hud);

                    lockedHuds.Add(hud.Id);
                    hudsLocked++;
                }
            }

            var popupsLocked = 0;
            var lockedPopups = new HashSet<int>();
            {
                DirectoryHelper.CreateIfNotExists(PathsProvider.GetAbsoluteDir<PopupProfile>());
                var popupPaths = Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(), $"*{PathsProvider.GetExtension<PopupProfile>()}", SearchOption.AllDirectories);
                for (var i = 0; i < popupPaths.Length; i++)
                {
                    var popupPath = popupPaths[i];
                    var popup = new SaveLoadObjectProto().LoadObject<PopupProfile>(popupPath);
                    if (popup == null || popup.IsBase || popup.IsLocked || lockedPopups.Contains(popup.Id))
                        continue;

                    popup.PackId = options.PackId;
                    popup.PackName = options.PackName;

                    // Same precedence as for HUD profiles.
                    if (options.HideHudsPopupsInEditor)
                        popup.IsHiddenInEditor = true;
                    else if (options.HideDisplayOptionsInHudEditor)
                    {
                        popup.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                        popup.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                    }

                    var popupPath2 = popupPath.Replace(PathsProvider.GetAbsoluteDir<PopupProfile>(), popupDir);
                    new SaveLoadObjectProto().SaveObject(popupPath2, popup);

                    lockedPopups.Add(popup.Id);
                    popupsLocked++;
                }
            }

            // Each count equals the number of distinct Ids saved in its pass.
            return new LockConfigResult { FiltersLocked = filtersLocked, HudProfilesLocked = hudsLocked, PopupProfilesLocked = popupsLocked };
        }
    }
}
