/*
 * License kinds for AldaVio, each tagged with a readable Description; XML stores the member name,
 * not that text.
 */
using System.ComponentModel;

namespace Pelvorix.Licensing.AldaVio
{
    public enum LicenseType
    {
        [Description("Open Source")]
        OpenSource,

        [Description("Academic")]
        Academic,

        [Description("Commercial")]
        Commercial,

        [Description("Evaluation")]
        Evaluation,

        [Description("Evaluation Extension")]
        EvaluationExtension
    }
}
