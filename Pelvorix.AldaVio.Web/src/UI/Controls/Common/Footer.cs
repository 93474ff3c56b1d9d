/*
 * Builds the footer's licence texts. At render time the control reads the shared licensing object,
 * and PrepareTexts turns the licence type and edition into resource strings kept in fields. The
 * protected properties bound by the markup then format those fields with the licence's version,
 * holder and expiry date. Those properties read the licensing field, so they give meaningful
 * results only once RenderUserControl has assigned it and filled the texts. The update-licence
 * placeholder is shown only to users with write rights, and its link carries the page's locator
 * query string.
 */
namespace Pelvorix.AldaVio.Web.UI.Controls.Common
{
    using System;

    using Pelvorix.Licensing.AldaVio;
    using Pelvorix.AldaVio.Domain.Properties;
    using Pelvorix.AldaVio.Web.Classes;
    using Pelvorix.AldaVio.Web.Classes.License;

    /// <summary>
    /// Represents the footer on every page
    /// </summary>
    public class Footer : AldaVioControl
    {
        /// <summary>
        /// The urban licensing service
        /// </summary>
        private Licensing licensing;

        /// <summary>
        /// The license type
        /// </summary>
        private string licenseType;

        /// <summary>
        /// The edition
        /// </summary>
        private string edition;

        /// <summary>
        /// The expiry type
        /// </summary>
        private string expiryType;

        /// <summary>
        /// The upload type
        /// </summary>
        private string uploadType;

        /// <summary>
        /// The PlaceHolder of update license button
        /// </summary>
        protected global::System.Web.UI.WebControls.PlaceHolder plhUpdateLicense;

        /// <summary>
        /// Renders the element contents
        /// </summary>
        protected override void RenderUserControl()
        {
            base.RenderUserControl();
            // The licensing object must be fetched before PrepareTexts, which reads its License to
            // choose every text field.
            licensing = LicenseAccessors.Instance.Licensing;
            this.PrepareTexts();
            // Users without work item write rights on the project do not see the update-licence
            // button.
            plhUpdateLicense.Visible = userContext.View.CanWrite;
                 
        }

        /// <summary>
        /// Gets the powered by message text.
        /// </summary>
        /// <value>The powered by.</value>
        protected string PoweredBy
        {
            get
            {
                return string.Format(Resources.PoweredBy, this.licensing.Version);
            }
        }

        /// <summary>
        /// Gets the licensed to message text.
        /// </summary>
        /// <value>The licensed to.</value>
        protected string LicensedTo
        {
            get
            {
                // Without a licence only the unregistered text is shown, which also keeps the
                // holder and edition lookups below from running.
                if (this.licensing.License == null)
                {
                    return Resources.UnregisteredLicense;
                }

                // Open source licences show the licence type text; every other type shows the
                // edition text, which for an Undefined edition is itself the licence type text.
                return string.Format(
                    Resources.LicensedTo,
                    this.licensing.License.LicenseType == LicenseType.OpenSource ? this.licenseType : this.edition,
                    this.Organisation);
            }
        }

        /// <summary>
        /// Gets the expires on.
        /// </summary>
        /// <value>The expires on.</value>
        protected string ExpiresOn
        {
            get
            {
                var expiryDate = this.licensing.GetExpiryDate();
                // expiryType is a format string chosen in PrepareTexts. When no expiry date is
                // returned, GetValueOrDefault yields DateTime's default, so the minimum date is
                // formatted. An unmatched licence type leaves an empty format, which produces an
                // empty string.
                return string.Format(
                    this.expiryType,
                    expiryDate.GetValueOrDefault().Date.ToLongDateString());
            }
        }

        /// <summary>
        /// Gets the upload license message text.
        /// </summary>
        /// <value>The upload license.</value>
        protected string UploadLicense
        {
            get
            {
                return this.uploadType;
            }
        }

        /// <summary>
        /// Gets the organisation.
        /// </summary>
        /// <value>The organisation.</value>
        private string Organisation
        {
            get
            {
                // Empty when no licence is loaded, so the format still receives a value.
                if (this.licensing.License == null)
                {
                    return string.Empty;
                }

                return this.licensing.License.HolderName;
            }
        }

        /// <summary>
        /// Prepares the texts information.
        /// </summary>
        private void PrepareTexts()
        {
            // With no licence the texts prompt for activation; edition stays unset, which has no
            // effect because LicensedTo returns before using it.
            if (this.licensing.License == null)
            {
                this.licenseType = string.Empty;
                this.expiryType = Resources.ExpiryDate;
                this.uploadType = Resources.ActivateLicense;
                return;
            }

            // Academic, commercial and open source licences get renewal wording; both evaluation
            // types get expiry and activation wording; any other type clears all three texts.
            switch (this.licensing.License.LicenseType)
            {
                case LicenseType.Academic:
                    this.licenseType = Resources.AcademicFooter;
                    this.expiryType = Resources.RenewalDate;
                    this.uploadType = Resources.RenewLicense;
                    break;
                case LicenseType.Commercial:
                    this.licenseType = Resources.CommercialFooter;
                    this.expiryType = Resources.RenewalDate;
                    this.uploadType = Resources.RenewLicense;
                    break;
                case LicenseType.EvaluationExtension:
                    this.licenseType = Resources.TrialFooter;
                    this.expiryType = Resources.ExpiryDate;
                    this.uploadType = Resources.ActivateLicense;
                    break;
                case LicenseType.Evaluation:
                    this.licenseType = Resources.TrialFooter;
                    this.expiryType = Resources.ExpiryDate;
                    this.uploadType = Resources.ActivateLicense;
                    break;
                case LicenseType.OpenSource:
                    this.licenseType = Resources.OpenSource;
                    this.expiryType = Resources.RenewalDate;
                    this.uploadType = Resources.RenewLicense;
                    break;
                default:
                    this.licenseType = string.Empty;
                    this.expiryType = string.Empty;
                    this.uploadType = string.Empty;
                    break;
            }

            // Runs after the licence type switch because an Undefined edition copies licenseType.
            // The named editions insert the licensed user count, so Standard with 10 users formats
            // StandardFooter with 10 as its argument.
            switch (this.licensing.License.Edition)
            {
                case Edition.Undefined:
                    this.edition = this.licenseType;
                    break;
                case Edition.Standard:
                    this.edition = string.Format(Resources.StandardFooter, this.licensing.License.Users);
                    break;
                case Edition.Professional:
                    this.edition = string.Format(Resources.ProfessionalFooter, this.licensing.License.Users);
                    break;
                case Edition.Enterprise:
                    this.edition = string.Format(Resources.EntrepriseFooter, this.licensing.License.Users);
                    break;
                // Unlisted editions make LicensedTo show an empty edition part.
                default:
                    this.edition = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Builds the upload license URL.
        /// </summary>
        /// <returns>The URL of the upload license page.</returns>
        protected string BuildUploadLicenseUrl()
        {
            // The locator query string carries the current page's context to the upload page, and
            // ResolveClientUrl turns the application-relative path into one usable from the
            // client.
            return ResolveClientUrl(
                string.Format(
                    "~/AldaVio/UI/Pages/UploadLicense.aspx?{0}",
                    Page.Locator.ToQueryString()));
        }
    }
}
