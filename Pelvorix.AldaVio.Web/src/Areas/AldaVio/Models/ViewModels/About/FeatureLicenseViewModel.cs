using System;
using Pelvorix.AldaVio.Domain.Services.Serialization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About
{
    /// <summary>
    /// One feature's row on the about page: its licence, its users and the button offered for it.
    /// </summary>
    public class FeatureLicenseViewModel
    {
        public string FeatureId { get; set; }

        public string FeatureName { get; set; }

        public string LicenseType { get; set; }

        public string Bundle { get; set; }

        public int BundleUsers { get; set; }

        public bool IsTrial { get; set; }

        public bool HasLicense { get; set; }

        public string CreationDate { get; set; }

        public string ExpiryDate { get; set; }

        public string ExpiresOn { get; set; }

        public bool ShowExpiryDate { get; set; }

        public int AllowedUsers { get; set; }

        public string Users { get; set; }

        public int UserCount { get; set; }

        /// <summary>
        /// Last access of each user of the feature, by user name.
        /// </summary>
        public SerializableDictionary<string, DateTime> Connections { get; set; }

        public bool AllowTakeOver { get; set; }

        public string ButtonText { get; set; }

        public string ButtonName { get; set; }

        public string ButtonId { get; set; }

        public string ButtonCssClass { get; set; }

        public string ButtonUrl { get; set; }

        /// <summary>
        /// Sets the button of the row; the URL is left empty for a button handled on the page.
        /// </summary>
        public void InitializeButton(string text, string name, string id, string cssClass, string url = null)
        {
            ButtonText = text;
            ButtonName = name;
            ButtonId = id;
            ButtonCssClass = cssClass;
            ButtonUrl = url;
        }
    }
}
