/*
 * Checks that the single-instance check returns false for its first caller and true when a second
 * thread calls it again.
 */
using System.Threading;
using ZenreVex.Common;
using Xunit;

namespace CalsaLia.Tests
{
    public class StartTests
    {
        [Fact]
        public void SecondInstanceFindsTheFirst()
        {
            Assert.False(ApplicationInstanceHelper.IsAnotherInstanceExisted(100));

            bool second = false;
            var thread = new Thread(() => second = ApplicationInstanceHelper.IsAnotherInstanceExisted(100));
            thread.Start();
            thread.Join();

            Assert.True(second);
        }
    }
}
