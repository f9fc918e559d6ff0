/*
 * Lists poker rooms, each tagged with Name, Abbreviation and ClassName attributes from
 * ZenreVex.Common.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public enum Rooms
    {
        [Name("PokerStars")][Abbreviation("PS")][ClassName("PokerStarsTableFrameClass")]PokerStars = 10,
        /// <summary>
        /// Members without explicit numbers continue from the one before: PartyPoker 11, Ongame 12,
        /// IPoker 13, Pacific 14. PartyPoker and Pacific share a ClassName, so that value alone
        /// cannot tell them apart.
        /// </summary>
        [Name("PartyPoker")][Abbreviation("PP")][ClassName("#32770")]PartyPoker,
        [Name("Ongame")][Abbreviation("ONG")][ClassName("SunAwtFrame")]Ongame,
        [Name("IPoker")][Abbreviation("IP")][ClassName("PTIODEVICE")]IPoker,
        [Name("Pacific")][Abbreviation("888")][ClassName("#32770")]Pacific,
        [Name("FullTiltPoker")][Abbreviation("FTP")][ClassName("Qt5QWindowIcon")]FullTiltPoker = 16,
        [Name("Unrecognized  ")][Abbreviation("UNREC")][ClassName("Unrecongnized")]Unrecognized = 17
    }
}
