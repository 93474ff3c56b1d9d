/*
 * Lists the kinds of dashboard widget.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
   public enum WidgetType
   {
      /// <summary>
      /// None is -1, so HourBurndownChart is 0 and each later member counts up by one to
      /// ProjectStatus at 13; inserting a member mid-list renumbers all after it.
      /// </summary>
      None = -1,
      HourBurndownChart,
      StoryPointBurndownChart,
      VelocityChart,
      SunsetGraph,
      BudgetGraph,
      SunsetCCF,
      SunsetEVM,
      WorkItemList,
      SprintGoal,
      WorkItemStatus,
      FeatureStatus,
      TeamMembers,
      ProjectName,
      ProjectStatus
   }
}
