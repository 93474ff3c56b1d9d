/*
 * AldaVio4 license kinds; XML stores member names, so ENTERPRISE is written in capitals.
 */
using System.ComponentModel;

namespace Pelvorix.Licensing.AldaVio4
{
    public enum LicenseType
    {
        [Description("Trial")]
        Trial,

        [Description("Trial Extension")]
        TrialExtension,

        [Description("Commercial")]
        Commercial,

        [Description("Beta")]
        Beta,

        [Description("Enterprise")]
        ENTERPRISE
    }
}
