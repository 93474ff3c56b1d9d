using System;
using System.Globalization;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.Survey
{
    /// <summary>
    /// The survey offered to a user while a feature runs on a trial licence. Deferring it hides it
    /// for a week; dismissing it hides it for good. Both are kept as global settings of the user.
    /// </summary>
    public class TrialSurvey
    {
        private const string DeferredUntilKey = "trialSurveyDeferredUntil";
        private const string DismissedKey = "trialSurveyDismissed";
        private static readonly TimeSpan DeferPeriod = TimeSpan.FromDays(7);

        private readonly ITfsStorage storage;
        private readonly ILicensingService licensingService;

        public TrialSurvey(ITfsStorage storage, ILicensingService licensingService)
        {
            this.storage = storage;
            this.licensingService = licensingService;
        }

        public SurveyResponse Access(DateTime now)
        {
            string deferredUntil = storage.ReadGlobalUserSetting(DeferredUntilKey, null);

            return new SurveyResponse
            {
                ShowSurvey = storage.ReadGlobalUserSetting(DismissedKey, null) == null
                    && (deferredUntil == null || now >= DateTime.Parse(deferredUntil, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind))
                    && FeatureConstants.Features.Any(licensingService.IsTrialLicense)
            };
        }

        public void Defer(DateTime now)
        {
            storage.WriteGlobalUserSetting(DeferredUntilKey, now.Add(DeferPeriod).ToString("o", CultureInfo.InvariantCulture));
        }

        public void DismissSurvey()
        {
            storage.WriteGlobalUserSetting(DismissedKey, bool.TrueString);
        }
    }
}
