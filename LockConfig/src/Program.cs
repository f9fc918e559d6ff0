/*
 * Reads the pack id, pack name and options from the command line into LockConfigOptions, along
 * with an optional key and IV. It checks every argument before anything is saved or locked. A bad
 * argument prints its message and the usage text and returns 2. Otherwise a key and IV given on
 * the command line are stored and saved. LockConfigHelper.LockConfig then runs with the options,
 * its three counts are printed, and the program returns 0.
 */
using System;
using System.Globalization;
using ZenreVex.Model;

namespace LockConfig
{
    /// <summary>
    /// The pack tool's start: LockConfig PACK_ID PACK_NAME [options]. Packs the user's unlocked
    /// filters, HUD and popup profiles into "./PACK_NAME[PACK_ID]" and prints the three counts.
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: LockConfig PACK_ID PACK_NAME [--max-bb N] [--max-buyin N] [--hide-huds-popups] [--hide-filters] [--hide-display-options] [--hide-auto-descriptions] [--key BASE64 --iv BASE64]";

        public static int Main(string[] args)
        {
            var options = new LockConfigOptions();
            byte[] key = null, iv = null;
            try
            {
                // Both positional arguments must come first and must not look like options, so
                // "LockConfig --max-bb 5" fails here instead of taking "--max-bb" as the pack id.
                if (args.Length < 2 || args[0].StartsWith("--") || args[1].StartsWith("--"))
                    throw new ArgumentException("PACK_ID and PACK_NAME are required");
                options.PackId = args[0];
                options.PackName = args[1];
                for (var i = 2; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        // args[++i] takes the next argument as the option's value and skips it in
                        // the loop. A missing value throws IndexOutOfRangeException and a
                        // non-number throws FormatException, and the catch below reports both.
                        // Invariant culture makes "1.5" parse the same on every machine.
                        case "--max-bb": options.MaxBb = double.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--max-buyin": options.MaxBuyIn = double.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--hide-huds-popups": options.HideHudsPopupsInEditor = true; break;
                        case "--hide-filters": options.HideFiltersInEditor = true; break;
                        case "--hide-display-options": options.HideDisplayOptionsInHudEditor = true; break;
                        case "--hide-auto-descriptions": options.HideAutoDescriptions = true; break;
                        // Text that is not valid Base64 throws FormatException, which is reported
                        // with the usage text.
                        case "--key": key = Convert.FromBase64String(args[++i]); break;
                        case "--iv": iv = Convert.FromBase64String(args[++i]); break;
                        default: throw new ArgumentException("unknown option " + args[i]);
                    }
                }
                // The filters are encrypted with a 32-byte key and a 16-byte IV: given together, or saved before.
                if ((key == null) != (iv == null))
                    throw new ArgumentException("--key and --iv go together");
                // When neither a given nor a saved value exists, ?.Length is null, and null != 32
                // is true, so the check reports the error instead of throwing
                // NullReferenceException.
                if ((key ?? ConfigPacks.I.Key)?.Length != 32 || (iv ?? ConfigPacks.I.IV)?.Length != 16)
                    throw new ArgumentException("a 32-byte key and a 16-byte IV are needed (--key, --iv)");
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            // A key given here becomes the pack maker's setting; otherwise the saved one is used.
            if (key != null || iv != null)
            {
                ConfigPacks.I.Key = key ?? ConfigPacks.I.Key;
                ConfigPacks.I.IV = iv ?? ConfigPacks.I.IV;
                ConfigPacks.I.Save();
            }

            var result = LockConfigHelper.LockConfig(options);
            Console.WriteLine("Filters locked: " + result.FiltersLocked);
            Console.WriteLine("HUD profiles locked: " + result.HudProfilesLocked);
            Console.WriteLine("Popup profiles locked: " + result.PopupProfilesLocked);
            return 0;
        }
    }
}
