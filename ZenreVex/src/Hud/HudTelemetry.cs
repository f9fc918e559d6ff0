/*
 * Builds telemetry properties from the cached trial and licence answers; each flag is the text of
 * a bool ("True" or "False"). When there is no trial answer, both trial flags are False, and when
 * there is no subscription, both subscription flags are False and no limits are added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenreVex.Common;
using ZenreVex.Telemetry;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The licence state that the HUD works under (TableHudManager.CreateHud), sent with the closing event: whether
    /// the trial and the subscription are active or expired, and the subscription's stake limits.
    /// </summary>
    public static class HudTelemetry
    {
        public static Dictionary<string, string> GetProperties()
        {
            var properties = new Dictionary<string, string>();

            var trial = LicenseProvider.TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor);
            properties[TeleProperties.HasActiveTrial] = (trial != null && trial.IsActive).ToString();
            properties[TeleProperties.HasExpiredTrial] = (trial != null && !trial.IsActive).ToString();

            var subscription = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);
            // A subscription counts as active only if it is flagged active and its end is still
            // ahead; one flagged active but past its end counts as expired, because expired is any
            // subscription that is not active.
            var isActive = subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now;
            properties[TeleProperties.HasActiveSubscription] = isActive.ToString();
            properties[TeleProperties.HasExpiredSubsctiption] = (subscription != null && !isActive).ToString();

            if (subscription != null)
            {
                // Invariant culture keeps the decimal separator the same whatever the machine's
                // locale.
                properties[TeleProperties.NLMaxBB] = subscription.NlCashMaxBb.ToString(CultureInfo.InvariantCulture);
                properties[TeleProperties.LimMaxBB] = subscription.LimCashMaxBb.ToString(CultureInfo.InvariantCulture);
                properties[TeleProperties.TrnyMaxBuyIn] = subscription.MaxBuyIn.ToString(CultureInfo.InvariantCulture);
            }

            return properties;
        }
    }
}
