namespace ZenreVex.Database
{
  using System;
  using System.Collections.Generic;

  using global::Common;

  using Gurock.SmartInspect;

  using Npgsql;

  using ParseAndProcess;

  using Poker;

  /// <summary>Предоставляет руки из базы данных в соответствии с критерием (выполнение функции getQuery).</summary>
  public class HandsFromDatabaseEnumerator : IEnumerator<Hand>
  {
    #region Fields

    /// <summary>Функция, возвращающая текст запроса.</summary>
    readonly Func<string> getQuery;

    /// <summary>Соединение с базой данных.</summary>
    NpgsqlConnection connection;

    /// <summary>Команда базы данных.</summary>
    NpgsqlCommand command;

    /// <summary>Кэш ридера данных.</summary>
    NpgsqlDataReader dataReader;

    /// <summary>Кэш распарсенной руки.</summary>
    Hand hand;

    /// <summary>Текст запроса в базу данных.</summary>
    string query;

    #endregion

    #region Constructors and Destructors

    /// <summary>Initializes a new instance of the <see cref="HandsFromDatabaseEnumerator"/> class.</summary>
    /// <param name="getQuery">The get query.</param>
    public HandsFromDatabaseEnumerator(Func<string> getQuery)
    {
      this.getQuery = getQuery;
    }

    #endregion

    #region Public Properties

    /// <summary>Gets the Current.</summary>
    public Hand Current
    {
      get
      {
        return this.hand;
      }
    }

    /// <summary>Gets the Current.</summary>
    object System.Collections.IEnumerator.Current
    {
      get
      {
        return this.Current;
      }
    }

    /// <summary>Возвращает запрос из базы данных.</summary>
    public string Query
    {
      get
      {
        return this.query;
      }
    }

    /// <summary>Gets the Connection.</summary>
    public NpgsqlConnection Connection
    {
      get
      {
        // The connection is opened lazily on first access and reused until Dispose.
        return this.connection ?? (this.connection = ConnectionProvider.GetOpened());
      }
    }

    /// <summary>Gets the Command.</summary>
    public NpgsqlCommand Command
    {
      get
      {
        // The command takes Query as it is on first access, so the query must be fetched before
        // the command is created; MoveNext does this first.
        return this.command ?? (this.command = new NpgsqlCommand(this.Query, this.Connection));
      }
    }

    /// <summary>Gets the DataReader.</summary>
    public NpgsqlDataReader DataReader
    {
      get
      {
        // Accessing DataReader executes the query the first time; later calls reuse the same
        // reader.
        return this.dataReader ?? (this.dataReader = this.Command.ExecuteReader());
      }
    }

    #endregion

    #region IEnumerator implementation

    /// <summary>Освобождает базу данных и устанавливает все значения в null.</summary>
    public void Dispose()
    {
      if (this.dataReader != null)
      {
        this.dataReader.Dispose();
      }

      if (this.command != null)
      {
        this.command.Dispose();
      }

      if (this.connection != null)
      {
        // Disposal runs reader, command, connection, the reverse of creation, so the reader is
        // closed before its connection.
        this.connection.Close();
        this.connection.Dispose();
      }

      // Nulling the fields lets the lazy properties rebuild connection, command and reader on the
      // next MoveNext.
      this.dataReader = null;
      this.command = null;
      this.connection = null;
    }

    /// <summary>Переход к следующей руке.</summary>
    /// <returns>Значение.</returns>
    public bool MoveNext()
    {
      if (this.query == null)
      {
        // The query is fetched once per enumerator; Reset does not clear it, so a rerun executes
        // the same text.
        this.query = this.getQuery();
      }

      var parsed = false;
      // Rows that fail to parse are logged and skipped, so one bad hand history does not end the
      // enumeration; false is returned only when rows run out.
      while (!parsed)
      {
        if (!this.DataReader.Read())
        {
          return false;
        }

        try
        {
          // Columns are expected in the order id, room, hand history text.
          this.hand = ParseManager.ParseHand(this.DataReader[0].ToInt(), (Rooms)this.DataReader[1].ToInt(), this.DataReader[2].ToString(), false);
          parsed = true;
        }
        catch (Exception exception)
        {
          Common.LogSessions.Database.LogExceptionUnique("In HandsFromDatabaseEnumerator.MoveNext", exception, null, Level.Warning);
        }
      }

      return true;
    }

    /// <summary>Сбрасывает текущий запрос к базе.</summary>
    public void Reset()
    {
      // Reset only releases the database objects; the next MoveNext re-runs the query from the
      // start.
      this.Dispose();
    }
    #endregion
  }
}
