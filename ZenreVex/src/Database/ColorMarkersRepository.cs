namespace ZenreVex.Database
{
  using global::Common;

  using Model;

  using Poker;

  /// <summary> Репозиторий цветовых меток игроков.</summary>
  public class ColorMarkersRepository : KeyValueRepository<NicknameRoom, PlayerColorMarker>
  {
  }
}
