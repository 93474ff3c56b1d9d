using System;
using System.Collections.Generic;
using Pelvorix.Licensing.AldaVio4;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    /// <summary>
    /// Keeps each feature's licence, or its absence, for a few minutes, so validations on every
    /// request do not read the registry each time. Clear drops everything at once.
    /// </summary>
    public class FeatureLicenseCache
    {
        private static readonly TimeSpan Duration = TimeSpan.FromMinutes(5);

        private readonly Dictionary<string, CachedFeatureLicense> licenses = new Dictionary<string, CachedFeatureLicense>();

        public FeatureLicense LoadFeatureLicense(ILicenseRegistry licenseRegistry, string featureId, DateTime now)
        {
            lock (licenses)
            {
                CachedFeatureLicense cached;
                if (licenses.TryGetValue(featureId, out cached) && now < cached.LoadedAt + Duration)
                {
                    return cached.License;
                }

                FeatureLicense license = licenseRegistry.ReadFeatureLicense(featureId);
                licenses[featureId] = new CachedFeatureLicense { License = license, LoadedAt = now };
                return license;
            }
        }

        public void Clear()
        {
            lock (licenses)
            {
                licenses.Clear();
            }
        }

        private class CachedFeatureLicense
        {
            public FeatureLicense License { get; set; }

            public DateTime LoadedAt { get; set; }
        }
    }
}
