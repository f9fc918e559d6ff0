using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ClientServerCommon;

namespace ZenreVex.Common
{
    /// <summary>
    /// The licence answers that the program's start asks the licence server for; the HUD (TableHudManager.CreateHud),
    /// the statistics (BuildStatsHelper) and the locked filters (StatisticsViewContext.IsPackPurchased) read them. Null
    /// answers mean no licence: only the free limits apply.
    /// </summary>
    public static class LicenseProvider
    {
        public static TrialInfoAnswer TrialInfoAnswer;

        public static LicenseInfoAnswer LicenseInfoAnswer;

        /// <summary>
        /// The key of the registered sender, which the answers' encrypted parts were made for.
        /// </summary>
        public static RSACryptoServiceProvider Decryptor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return global::Common.Workflow.Get<IEncryptedMessageSender>().Decryptor; }
        }

        /// <summary>
        /// Whether the hand's stakes are covered, with the limits of TableHudManager.CreateHud: an active trial covers
        /// every hand; an active, unexpired subscription covers hands within its limits; otherwise the free limits
        /// apply. Limits are in cents (a buy-in or big blind times 100).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Hits(ParseAndProcess.Hand hand, TrialInfo trial, SubscriptionInfo subscription)
        {
            if (trial != null && trial.IsActive)
            {
                return true;
            }

            if (subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now)
            {
                return !(hand.IsTourney && hand.TournamentInfo.BuyIn * 100 > subscription.MaxBuyIn ||
                         !hand.IsTourney && hand.IsLimit && hand.BBAmount * 100 > subscription.LimCashMaxBb ||
                         !hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100 > subscription.NlCashMaxBb);
            }

            if (hand.IsTourney)
            {
                return hand.TournamentInfo.BuyIn * 100 <= 1300.0;
            }

            if (hand.IsLimit)
            {
                return hand.BBAmount * 100 <= 200;
            }

            return hand.BBAmount * 100 <= 25;
        }

        /// <summary>
        /// Sends the start's licence requests to the server of the settings (ConfigLicenseServer) and keeps the
        /// answers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Task RequestAsync()
        {
            return RequestAsync(new EncryptedMessageSender(ConfigLicenseServer.I.ServerInfo));
        }

        /// <summary>
        /// Registers the sender (its Decryptor reads the answers) and sends the trial and the licence requests; a
        /// request that fails throws and leaves its answer null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task RequestAsync(IEncryptedMessageSender sender)
        {
            global::Common.Workflow.RegisterInstance(sender);

            TrialInfoAnswer = await sender.RequestAsync(new TrialInfoRequest());
            LicenseInfoAnswer = await sender.RequestAsync(new LicenseInfoRequest());
        }
    }
}
