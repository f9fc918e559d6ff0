/*
 * Checks ServerConnection against the test server and a closed port, and that ExternalExeHelper
 * returns a command's output and throws when the command exits non-zero.
 */
using System;
using Common;
using Xunit;

namespace CalsaLia.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ServerConnectionOpensTheNamedDatabase()
        {
            using (var connection = TestDatabase.Server.Open("template1"))
                Assert.Equal("template1", connection.Database);
        }

        [Fact]
        public void ServerConnectionToAClosedPortFails()
        {
            // Nothing listens on port 1, so opening must fail.
            var server = new ServerConnection { Host = "127.0.0.1", Port = 1, User = "postgres" };

            Assert.ThrowsAny<Exception>(() => server.Open());
        }

        [Fact]
        public void ExternalExeHelperThrowsOnNonZeroExit()
        {
            // echo's output includes its trailing newline; false always exits with status 1.
            Assert.Equal("a\n", ExternalExeHelper.Execute("echo", "a"));
            Assert.Throws<InvalidOperationException>(() => ExternalExeHelper.Execute("false", ""));
        }
    }
}
