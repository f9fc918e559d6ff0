using System;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public static class CurrencyExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double DollarTo(this int amount, Currencies currency)
        {
            if (currency == Currencies.Dollar)
                return amount;
            else if (currency == Currencies.Euro)
                return amount / Config.ConfigCurrencies.I.EuroToUsdRatio;
            else if (currency == Currencies.Pound)
                return amount / Config.ConfigCurrencies.I.PountToUsdRatio;
            else if (currency == Currencies.PlayMoney)
                return 0;
            else if (currency == Currencies.Chip)
                return 0;
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Same mapping as the int overload, but it keeps fractional amounts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double DollarTo(this double amount, Currencies currency)
        {
            if (currency == Currencies.Dollar)
                return amount;
            else if (currency == Currencies.Euro)
                return amount / Config.ConfigCurrencies.I.EuroToUsdRatio;
            else if (currency == Currencies.Pound)
                return amount / Config.ConfigCurrencies.I.PountToUsdRatio;
            else if (currency == Currencies.PlayMoney)
                return 0;
            else if (currency == Currencies.Chip)
                return 0;
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Only USD, EUR and GBP map; any other unit, Chip included, throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Currencies ToCurrency(this DataView.AmountUnits units)
        {
            if (units == DataView.AmountUnits.USD)
                return Currencies.Dollar;
            else if (units == DataView.AmountUnits.EUR)
                return Currencies.Euro;
            else if (units == DataView.AmountUnits.GBP)
                return Currencies.Pound;
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// PlayMoney maps to the Chip unit, while Chip and Points have no branch and throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataView.AmountUnits ToAmountUnits(this Currencies currency)
        {
            if (currency == Currencies.Dollar)
                return DataView.AmountUnits.USD;
            else if (currency == Currencies.Euro)
                return DataView.AmountUnits.EUR;
            else if (currency == Currencies.Pound)
                return DataView.AmountUnits.GBP;
            else if (currency == Currencies.PlayMoney)
                return DataView.AmountUnits.Chip;
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// The multiplication means each ratio is read as dollars per unit: 100 euros at an
        /// EuroToUsdRatio of 1.1 becomes 110 dollars. Points, PlayMoney and Chip all become 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double ToDollar(this double value, Currencies currency)
        {
            if (currency == Currencies.Dollar)
                return value;
            else if (currency == Currencies.Euro)
                return value * Config.ConfigCurrencies.I.EuroToUsdRatio;
            else if (currency == Currencies.Pound)
                return value * Config.ConfigCurrencies.I.PountToUsdRatio;
            else if (currency == Currencies.PlayMoney)
                return 0;
            else if (currency == Currencies.Chip)
                return 0;
            else if (currency == Currencies.Points)
                return 0;
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// The value is converted through the double overload and cast back, so the result has
        /// float precision.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float ToDollar(this float value, Currencies currency)
        {
            return (float)ToDollar((double)value, currency);
        }

        /// <summary>
        /// Converts to whichever currency ConfigCurrencies.I.MainCurrency names at the time of the
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double InMainCurrency(this int value, Currencies from)
        {
            return ConvertCurrencies((double)value, from, Config.ConfigCurrencies.I.MainCurrency);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double ConvertCurrencies(this int value, Currencies from, Currencies to)
        {
            return ConvertCurrencies((double)value, from, to);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float ConvertCurrencies(this float value, Currencies from, Currencies to)
        {
            return (float)ConvertCurrencies((double)value, from, to);
        }

        /// <summary>
        /// Returns the value unchanged when both currencies match, even for PlayMoney or Points,
        /// which would otherwise become 0 or throw. Otherwise the value goes to dollars and back.
        /// For example, 100 euros to pounds with ratios of 1.1 and 1.25 gives 110 dollars, then 88
        /// pounds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double ConvertCurrencies(this double value, Currencies from, Currencies to)
        {
            if (from == to)
                return value;

            return value.ToDollar(from).DollarTo(to);
        }

        /// <summary>
        /// Accepts only the exact symbols $, € and £. Any other string throws
        /// InvalidOperationException, including null, the words Play Money or Points, or a symbol
        /// with whitespace around it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Currencies ReadCurrency(this string str)
        {
            if (str == "$")
                return Currencies.Dollar;
            else if (str == "€")
                return Currencies.Euro;
            else if (str == "£")
                return Currencies.Pound;
            else
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Chip yields null rather than text, and PlayMoney and Points yield words instead of
        /// symbols, so only the first three results round-trip through ReadCurrency.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToAbbreviation(this Currencies currency)
        {
            if (currency == Currencies.Dollar)
                return "$";
            else if (currency == Currencies.Euro)
                return "€";
            else if (currency == Currencies.Pound)
                return "£";
            else if (currency == Currencies.PlayMoney)
                return "Play Money";
            else if (currency == Currencies.Chip)
                return null;
            else if (currency == Currencies.Points)
                return "Points";
            else
                throw new NotImplementedException();
        }
    }
}
