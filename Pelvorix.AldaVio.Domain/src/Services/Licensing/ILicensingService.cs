using Pelvorix.AldaVio.Domain.Services.Licensing;
using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    /// <summary>
    /// Licensing service interface.
    /// </summary>
    public interface ILicensingService
    {
        /// <summary>
        /// Validates module licenses.
        /// </summary>
        /// <param name="featureId">The feature id.</param>
        /// <param name="currentSessionContext">Session context.</param>
        /// <returns><c>true</c> if the license is valid, <c>false</c> otherwise.</returns>
        bool Validate(string featureId, ISessionContext currentSessionContext);

        /// <summary>
        /// Validates module licenses.
        /// </summary>
        /// <param name="featureId">The feature id.</param>
        /// <returns><c>true</c> if the license is valid, <c>false</c> otherwise.</returns>
        bool Validate(string featureId);

        /// <summary>
        /// Clear all.
        /// </summary>
        void Clear();

        /// <summary>
        /// Saves a license.
        /// </summary>
        /// <param name="data">The license raw data.</param>
        /// <returns>The list with the features saved.</returns>
        List<string> SaveLicense(string data);
        
        /// <summary>
        /// Gets the features available for trial.
        /// </summary>
        IEnumerable<string> GetFeaturesAvailableForTrial();

        /// <summary>
        /// Gets the version.
        /// </summary>
        string Version { get; }
        
        /// <summary>
        /// Gets the messages.
        ///  - License key
        ///  - Error message
        /// </summary>
        Dictionary<string, string> Messages { get; }

        /// <summary>
        /// Features that currently have commercial, not trial, licenses.
        /// </summary>
        IEnumerable<string> GetFeaturesWithCommercialLicenses();

        string GetHolderName();

        /// <summary>
        /// Highest user count across the stored licenses.
        /// </summary>
        int GetHighestNumberOfUsers();

        bool IsTrialLicense(string featureId);

        /// <summary>
        /// Moves the license seat for featureId from currentUser to newUser.
        /// </summary>
        void TakeOverLicense(string featureId, string currentUser, string newUser);

        /// <summary>
        /// Determines whether the license for the specified feature is a valid comercial license.
        /// </summary>
        /// <param name="featureId">The feature identifier.</param>
        /// <returns>A boolean value.</returns>
        bool IsValidComercialLicense(string featureId);

        /// <summary>
        /// Returns null when the feature has no expiry date.
        /// </summary>
        DateTime? GetExpiryDate(string featureId);
    }
}
