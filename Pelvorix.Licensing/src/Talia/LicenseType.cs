/*
 * Talia license kinds, stored in XML by member name.
 */
namespace Pelvorix.Licensing.Talia
{
    public enum LicenseType
    {
        OpenSource,
        Academic,
        Commercial,
        Evaluation,
        EvaluationExtension
    }
}
