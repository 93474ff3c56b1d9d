/*
 * Contract for activation checks, with an overload that also returns the matched project settings.
 */
namespace Pelvorix.AldaVio.Domain.Settings
{
    public interface IGlobalSettingRepository
    {
        bool IsProjectActivated(int projectId, string collectionName);

        bool IsProjectActivated(int projectId, string collectionName, out GlobalProjectSetting globalProjectSetting);
    }
}
