namespace ZenreVex.Database
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using global::Common;

  using ParseAndProcess;

  using Poker;

  /// <summary>Предоставляет руки из базы данных.</summary>
  public static class HandsFromDatabaseProvider
  {
    #region Public methods
    /// <summary>Поставщик рук для Enumerable методов расширения.</summary>
    /// <param name="handIds">Выборка запроса базы данных.</param>
    /// <param name="processed">Если true - рука сразу обрабатывается, если false, то рука только парсится.</param>
    /// <param name="excludeHandsWithError">Пропустить руки, которые не удается обработать</param>
    public static IEnumerable<Hand> ToHandsFromDatabase(this IEnumerable<int> handIds, bool processed = true, bool excludeHandsWithError = true)
    {
      // An empty or null input returns an empty list without touching the database.
      if (handIds == null || !handIds.Any())
      {
        return new List<Hand>();
      }

      // The repeatable wrapper allows the result to be enumerated more than once.
      return new HandsFromDatabaseSequentialEnumerator(handIds).ToRepeatableIEnumerable().Select(x =>
        {
          try
          {
            if (processed)
            {
              x.Process(Workflow.Get<IRegHelper>());
            }
          }
          catch (Exception)
          {
            // With excludeHandsWithError false, a hand whose processing threw is still returned,
            // possibly partly processed; with true it becomes null and NotNull drops it.
            if (excludeHandsWithError)
            {
              return null;
            }
          }

          return x;

        }).NotNull();
    }

    /// <summary>Gets the hand.</summary>
    /// <param name="idInDatabase">Id in database.</param>
    public static Hand GetHand(int idInDatabase)
    {
      // The id is an int, so interpolating it into the SQL yields only digits; FirstOrDefault
      // gives null when no row matches.
      var hand = $@"select hh_id, room_id,hh from handhistory WHERE hh_id = {idInDatabase}".ExecuteQuery(dr => ParseManager.ParseHand(dr[0].ToInt(), (Rooms)dr[1].ToInt(), dr[2].ToString(), false)).FirstOrDefault();

      // Processing is skipped when no hand was found, so callers must handle null.
      hand?.Process(Workflow.Get<IRegHelper>());

      return hand;
    }
    #endregion
  }
}
