/*
 * Rewrites time-zone abbreviations in a date string into numeric UTC offsets. A fixed table, built
 * once in the static constructor, maps each abbreviation to its offset text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public class TimeZoneHelper
    {
        private static readonly Dictionary<string, string> _timeZoneDic;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TimeZoneHelper()
        {
            // Several keys contain shorter keys: "CET", "EET" and "WET" contain "ET", and "CCT"
            // contains "CT".
            _timeZoneDic = new Dictionary<string, string>
            {
                { "UTC", "+0:00"},
                { "HST", "-10:00"}, //Гавайи
                { "AKT", "-09:00"}, //Аляска
                { "PT", "-08:00"}, //Тихоокеанское время
                { "MT", "-07:00"},
                { "CT", "-06:00"}, //Центральная зона
                { "ET", "-05:00"}, //Восточная зона
                { "AT", "-04:00"}, //Атлантическая
                { "NT", "-03:00"}, //Ньюфаундленд
                { "ART", "-03:00"}, //Аргентина
                { "BRT", "-03:00"}, //Южная Америка
                { "WET", "+0:00"}, //Западноевропейское время
                { "CET", "+01:00"}, //Центральноевропейское время
                { "EET", "+02:00"}, //Восточноевропейское время
                { "MSK", "+04:00"}, //Москва
                { "IST", "+05:30"}, //Индия
                { "CCT", "+08:00"}, //Китай
                { "JST", "+09:00"}, //Япония
                { "AWST", "+08:00"}, //Запад Австралии
                { "ACST", "+09:30"}, //Центральная Австралия
                { "AEST", "+10:00"}, //Восточная Австралия
                { "NZT", "+12"} //Новая Зеландия
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceTimeZoneAbbr(string dateStr)
        {
            // Longest keys are replaced first, so "CET" becomes "+01:00" rather than "C-05:00".
            // Replacement text holds only digits, signs and colons, so no later key can match
            // inside it. Matching is plain substring replacement anywhere in the string.
            return _timeZoneDic.OrderByDescending(kv => kv.Key.Length).Aggregate(dateStr, (current, kv) => current.Replace(kv.Key, kv.Value));
        }
    }
}
