using System;
using System.IO;
using Common;
using ZenreVex;
using ZenreVex.Model;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Points the model store and the settings at a temp folder of the test's own, deleted afterwards.
    /// </summary>
    public abstract class TempStoreTest : IDisposable
    {
        protected readonly string Root = Path.Combine(Path.GetTempPath(), "calsalia-" + Guid.NewGuid().ToString("N"));

        protected TempStoreTest()
        {
            PathsProvider.DataDirectory = Path.Combine(Root, "data");
            SingleFileObject.Directory = Path.Combine(Root, "config");
            ModelModule.LoadProtoMetadata();
        }

        public virtual void Dispose()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }
    }
}
