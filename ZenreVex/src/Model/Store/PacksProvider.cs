namespace ZenreVex.Model
{
    /// <summary>
    /// The key and IV that lock a pack's filters. No key is written into the program: the pack
    /// maker supplies them as a setting (ConfigPacks).
    /// </summary>
    public static class PacksProvider
    {
        public static byte[] Key
        {
            get { return ConfigPacks.I.Key; }
        }

        public static byte[] IV
        {
            get { return ConfigPacks.I.IV; }
        }
    }
}
