using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// One shared FilterCheckProxy per filter id.
    /// </summary>
    public class FilterCheckProxyProvider
    {
        private readonly Dictionary<int, FilterCheckProxy> proxies = new Dictionary<int, FilterCheckProxy>();

        public FilterCheckProxy GetProxyReference(int filterId)
        {
            lock (proxies)
            {
                FilterCheckProxy proxy;
                if (!proxies.TryGetValue(filterId, out proxy))
                    proxies.Add(filterId, proxy = new FilterCheckProxy(filterId));
                return proxy;
            }
        }
    }
}
