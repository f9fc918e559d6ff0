/*
 * Sends a request and returns its answer. If the request throws for any reason, it tells the user
 * there is no connection, shuts the application down on the dispatcher, waits for that, then
 * rethrows.
 */
using ClientServerCommon;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace ZenreVex.Common
{
    public class NetworkHelper
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async Task<TAnswer> RequestOrShutdown<TAnswer>(IRequestClientPacket<TAnswer> packet, EncryptedMessageSender messageSender)
        {
            try
            {
                var lResult = await messageSender.RequestAsync(packet);

                return lResult;
            }
            catch (Exception)
            {
                DispatcherHelper.InvokeIfNotSTA(() =>
                {
                    MessageBox.Show("No connection to server");
                    ApplicationHelper.ShutDown();
                }, System.Windows.Threading.DispatcherPriority.Normal).Wait();

                // Rethrowing lets the awaiting caller still see the failure.
                throw;
            }
        }
    }
}
