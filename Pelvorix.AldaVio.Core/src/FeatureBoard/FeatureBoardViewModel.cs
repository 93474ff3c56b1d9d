/*
 * Carries the data the feature board view is built from. This covers the board configuration, the
 * API base URL, the product management title and the iteration and area lists. It also holds the
 * initiative and feature work item types, the grouping option, collapsed columns, user settings,
 * work item display configurations, and column transitions keyed by Guid and then by string.
 */
using System;
using System.Collections.Generic;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.FeatureBoard
{
    public class FeatureBoardViewModel
    {
        public BoardConfiguration Configuration { get; set; }
        public string BaseApiUrl { get; set; }
        public string ProductManagementTitle { get; set; }
        public List<Iteration> Iterations { get; set; }
        public List<Area> Areas { get; set; }
        public string InitiativeWorkItemType { get; set; }
        public string FeatureWorkItemType { get; set; }
        public string GroupingOption { get; set; }
        public string[] CollapsedColumns { get; set; }
        public Object UserSettings { get; set; }
        public IList<WorkItemDisplayConfiguration> WorkItemDisplayConfigurations { get; set; }
        public IDictionary<Guid, IDictionary<string, string[]>> ColumnTranstions { get; set; }
    }
}
