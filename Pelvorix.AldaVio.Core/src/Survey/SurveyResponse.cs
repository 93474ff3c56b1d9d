namespace Pelvorix.AldaVio.Core.Survey
{
    /// <summary>
    /// Whether a survey is to be shown to the current user now.
    /// </summary>
    public class SurveyResponse
    {
        public bool ShowSurvey { get; set; }
    }
}
