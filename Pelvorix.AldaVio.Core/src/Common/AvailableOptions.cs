namespace Pelvorix.AldaVio.Core.Common
{
    using Pelvorix.AldaVio.Core.Configuration;

    /// <summary>
    /// Which optional fields the feature options offer, derived from the project configuration.
    /// </summary>
    public class AvailableOptions
    {
        public AvailableOptions()
        {
            // Tags are offered whatever the configuration says; both constructors set this through
            // the chain.
            this.Tags = true;
        }

        public AvailableOptions(ProjectConfiguration projectConfiguration)
            : this()
        {
            // Start and end dates are offered only when the project names a field for them; null,
            // empty or whitespace names turn the option off.
            this.StartDate = !string.IsNullOrWhiteSpace(projectConfiguration.FeatureStartDateField);
            this.EndDate = !string.IsNullOrWhiteSpace(projectConfiguration.FeatureEndDateField);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the start date option is available
        /// </summary>
        public bool StartDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the end date option is available
        /// </summary>
        public bool EndDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tags option is available
        /// </summary>
        public bool Tags { get; set; }
    }
}
