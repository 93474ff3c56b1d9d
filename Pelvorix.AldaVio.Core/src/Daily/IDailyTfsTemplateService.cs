/*
 * Reports the template statuses of a project looked up by name.
 */
namespace Pelvorix.AldaVio.Core.Daily
{
    using System.Collections.Generic;

    public interface IDailyTfsTemplateService
    {
        IEnumerable<TemplateStatus> GetTemplateStatuses(string projectName);
    }
}
