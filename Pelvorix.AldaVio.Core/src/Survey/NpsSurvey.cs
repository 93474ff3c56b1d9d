using System;
using System.Globalization;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.Survey
{
    /// <summary>
    /// The recommendation-score survey offered to a user of a commercial licence: shown until the
    /// user dismisses it, and again once 90 days have passed since. The time of the last dismissal
    /// is kept as a global setting of the user.
    /// </summary>
    public class NpsSurvey
    {
        private const string DismissedOnKey = "npsSurveyDismissedOn";
        private static readonly TimeSpan AskAgainPeriod = TimeSpan.FromDays(90);

        private readonly ITfsStorage storage;
        private readonly ILicensingService licensingService;

        public NpsSurvey(ITfsStorage storage, ILicensingService licensingService)
        {
            this.storage = storage;
            this.licensingService = licensingService;
        }

        public SurveyResponse Access(DateTime now)
        {
            string dismissedOn = storage.ReadGlobalUserSetting(DismissedOnKey, null);

            return new SurveyResponse
            {
                ShowSurvey = (dismissedOn == null || now >= DateTime.Parse(dismissedOn, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).Add(AskAgainPeriod))
                    && licensingService.GetFeaturesWithCommercialLicenses().Any()
            };
        }

        public void Dismiss(DateTime now)
        {
            storage.WriteGlobalUserSetting(DismissedOnKey, now.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
