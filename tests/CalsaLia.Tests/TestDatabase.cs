using System;
using Common;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The throw-away PostgreSQL server that tests/run.sh starts; its port comes in CALSALIA_TEST_PG_PORT.
    /// </summary>
    public static class TestDatabase
    {
        public static ServerConnection Server
        {
            get
            {
                var port = Environment.GetEnvironmentVariable("CALSALIA_TEST_PG_PORT");
                if (string.IsNullOrEmpty(port))
                    throw new InvalidOperationException("Run the tests through tests/run.sh, which starts the test PostgreSQL.");
                return new ServerConnection { Host = "127.0.0.1", Port = int.Parse(port), User = "postgres" };
            }
        }
    }
}
