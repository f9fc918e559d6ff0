// Stand-in for the code protector's runtime (a commercial obfuscator/licensing runtime that no
// registry serves). The protected build calls Initialize once at start; here it only records that.
namespace Protection
{
    public static class Runtime
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize()
        {
            IsInitialized = true;
        }
    }
}
