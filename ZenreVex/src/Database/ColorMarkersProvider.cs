/*
 * Resolves a player's colour marker. A marker the user saved in the repository wins if its Id
 * still exists in the current marker config. Otherwise the player gets the default reg or fish
 * marker, picked by the reg helper. Setting a marker saves it and publishes ColorMarkerChanged.
 * The default markers and the config are loaded in the constructor and reloaded whenever the
 * ConfigColorMarkers singleton changes.
 */
namespace ZenreVex.Database
{
  using System.Linq;

  using Config;

  using Model;

  using Poker;

  /// <summary>Класс для управления метками игроков.</summary>
  public class ColorMarkersProvider : IColorMarkersProvider
  {
    #region Fields

    /// <summary>Цвет по умолчанию для рег-нников.</summary>
    private ColorMarker defaultRegMarker;

    /// <summary>Цвет по умолчанию для фиш-нников.</summary>
    private ColorMarker defaultFishMarker;

    /// <summary>Конфиг с метками по ум-ию.</summary>
    ConfigColorMarkers Config;

    /// <summary>The reg helper.</summary>
    private IRegHelper regHelper;

    /// <summary>The color markers repository.</summary>
    private ColorMarkersRepository colorMarkersRepository;

    #endregion

    #region Constructors

    public ColorMarkersProvider(ColorMarkersRepository colorMarkersRepository, IRegHelper regHelper)
    {
      this.colorMarkersRepository = colorMarkersRepository;
      this.regHelper = regHelper;
      ReloadRegFishMarkers(ConfigColorMarkers.I);
      // OnHandAdded ignores its argument and rereads ConfigColorMarkers.I.
      global::Common.Workflow.EventAggregator.GetEvent<global::Common.SingletonChanged<ConfigColorMarkers>>().Subscribe(OnHandAdded);
    }

    #endregion

    #region Public methods

    public void SetMarker(NicknameRoom player, ColorMarker marker)
    {
      var playerColorMarker = new PlayerColorMarker { ColorMarker = marker, Player = player };

      this.colorMarkersRepository.Save(playerColorMarker);

      // Published only after Save returns, so if Save throws, no event goes out.
      global::Common.Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Publish(playerColorMarker);
    }

    /// <summary>Для игрока выдает его метку.</summary>
    /// <remarks>Если метка, установленная юзером, отсутствует, то выдает метку регуляра/фиша</remarks>
    public ColorMarkerResult GetMarker(NicknameRoom player, GameTypeOption gametypeToCheckReg)
    {
      var res = this.colorMarkersRepository.Get(player);

      // The saved marker is looked up by Id in the current config, so a marker whose Id is no
      // longer in the config falls through to the reg/fish default below; the returned instance is
      // the config's, not the saved one.
      var markerByPlayer = res != null ? this.Config.ColorMarkers.FirstOrDefault(x => x.Id.Equals(res.ColorMarker.Id)) : null;
      if (markerByPlayer != null)
      {
        return new ColorMarkerResult(markerByPlayer, false);
      }

      var isReg = this.regHelper.IsReg(player.Nickname, player.Room, gametypeToCheckReg);
      // The flag is false for a user-set marker and true for a default one.
      return isReg ? new ColorMarkerResult(this.defaultRegMarker, true) : new ColorMarkerResult(this.defaultFishMarker, true);
    }

    /// <summary>Для игрока выдает его метку, установленную юзером.</summary>
    public ColorMarker GetMarkerSetByUser(NicknameRoom player)
    {
      var res = this.colorMarkersRepository.Get(player);
      return res?.ColorMarker;
    }

    public void ReloadRegFishMarkers(ConfigColorMarkers config)
    {
      if (Migration.VersionChecker.IsVersionOlder())
      {
        return;
      }

      // If the config has no marker with IsReg, the reg default from a fresh Default() config is
      // used; First throws if even that has none.
      this.defaultRegMarker = config.ColorMarkers.FirstOrDefault(x => x.IsReg) ?? new ConfigColorMarkers().Default().ColorMarkers.First(x => x.IsReg);
      this.defaultFishMarker = config.ColorMarkers.FirstOrDefault(x => !x.IsReg) ?? new ConfigColorMarkers().Default().ColorMarkers.First(x => !x.IsReg);

      this.Config = config;
    }
    #endregion

    #region Event handling methods

    /// <summary>Загружает цвет по умолчанию для рег/фиша.</summary>
    private void OnHandAdded(ConfigColorMarkers config)
    {
      ReloadRegFishMarkers(ConfigColorMarkers.I);
    }
    #endregion
  }
}
