#region using
using System.Collections.Generic;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Services.Configuration;

#endregion

namespace Pelvorix.AldaVio.Projects
{
    /// <summary>
    /// Base entity of all project in this domain.
    /// </summary>
    public interface IProject
    {

        #region Properties

        /// <summary>
        /// The id of the project.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// The name of the project.
        /// </summary>
        string Name { get; }


        /// <summary>
        /// Process Template configurations.
        /// </summary>
        TemplateConfiguration TemplateConfiguration { get; }

        /// <summary>
        /// The work item configuration engine associated with this project.
        /// </summary>
        IConfigurationEngine ConfigurationEngine { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Indicates if the given type name is present in the process configuration.
        /// </summary>
        bool ContainsType(string typeName);

        /// <summary>
        /// Indicates if the given field is present in any visible WI type.
        /// </summary>
        bool ContainsField(string fieldName);

        /// <summary>
        /// Indicates if the given field is present in the given type.
        /// </summary>
        bool ContainsField(string fieldName, string typeName);

        /// <summary>
        /// Indicates if the given state name is present in the workflow transition configurations.
        /// in the given type name.
        /// </summary>
        bool AllowsStateFor(string state, string typeName);

        /// <summary>
        /// Tells if the given field name refer to a metadata of date type in the definition of the given type.
        /// </summary>
        bool IsDateTime(string fieldName, string typeName);

        /// <summary>
        /// Tells if the given field name refer to a metadata of numeric type in the definition of the given type 
        /// or for any visible type.
        /// </summary>
        bool IsNumeric(string fieldName);

        /// <summary>
        /// Tells if the given field name refer to a metadata of numeric type in the definition of the given type.
        /// </summary>
        bool IsNumeric(string fieldName, string typeName);

        /// <summary>
        /// Compiles an alphabetically ordered list of all visible work item types.
        /// </summary>
        /// <returns>
        /// List of visible work item types.
        /// </returns>
        List<string> GetVisibleWorkItemTypes();

        /// <summary>
        /// Compiles an alphabetically ordered list of all visible work item types.
        /// </summary>
        /// <returns>
        /// List of visible work item types without those specified in the exclude list.
        /// </returns>
        List<string> GetVisibleWorkItemTypes(IEnumerable<string> excludedTypes);

        /// <summary>
        /// Compiles the ordered list of all workflow states defined for the given WI type.
        /// </summary>
        IEnumerable<string> GetOrderedStatesFor(string typeName);

        /// <summary>
        /// Factory method to create a backlog item.
        /// </summary>
        IBacklogItem CreateBacklogItem(string typeName);

        /// <summary>
        /// Finds all work item types that have a field with the specified name
        /// </summary>
        IEnumerable<string> GetWorkItemTypesWithField(string field);

        #endregion
    }
}
