using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Exchange rates to the dollar and the currency amounts are shown in.
    /// </summary>
    [ProtoContract]
    public class ConfigCurrencies : SingleFileObject<ConfigCurrencies>
    {
        public static ConfigCurrencies I { [MethodImpl(MethodImplOptions.NoInlining)] get { return _i ?? (_i = new ConfigCurrencies().Load()); } }
        private static ConfigCurrencies _i;

        /// <summary>
        /// Dollars per euro.
        /// </summary>
        [ProtoMember(1)]
        public double EuroToUsdRatio = 1.1;

        /// <summary>
        /// Dollars per pound.
        /// </summary>
        [ProtoMember(2)]
        public double PountToUsdRatio = 1.25;

        [ProtoMember(3)]
        public Currencies MainCurrency = Currencies.Dollar;
    }
}
