/*
 * Holds the license type names as string constants. The commercial value is mixed-case while the
 * others are upper-case, so exact comparisons must match each one as written.
 */
namespace Pelvorix.AldaVio.Web.Classes.License
{
    public class LicenseTypeConst
    {
        public const string STANDARD_LICENSE = "STANDARD";
        public const string ENTERPRISE_LICENSE = "ENTERPRISE";
        public const string PROFESSIONNAL_LICENSE = "PROFESSIONNAL";
        public const string COMMERCIAL_LICENSE = "Commercial";
        public const string ACADEMIC_LICENSE = "ACADEMIC";
        public const string PHILANTHROPIC_LICENSE = "PHILANTHROPIC";
        public const string TRIAL_LICENSE = "TRIAL";
    }
}
