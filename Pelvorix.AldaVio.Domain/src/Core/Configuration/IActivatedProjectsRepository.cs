/*
 * Stores and returns ProjectActivation data as two separate sets, activated projects and lab
 * projects, each with a setter and a getter.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Core.Configuration
{
	public interface IActivatedProjectsRepository
	{
		void SetAllActivatedProjects(ProjectActivation projectActivation);

		ProjectActivation GetAllActivatedProjects();

		void SetAllLabProjects(ProjectActivation data);

		ProjectActivation GetAllLabProjects();
 	}
}
