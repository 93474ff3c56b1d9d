using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Daily.Configuration
{
    /// <summary>
    /// The stand-up section (to do, in progress or done) that each work item state belongs to.
    /// </summary>
    public class DailyConfiguration
    {
        public const string ToDo = "ToDo";
        public const string InProgress = "InProgress";
        public const string Done = "Done";

        /// <summary>
        /// The sections in their order on the stand-up; a state that moves to an earlier section
        /// has moved back.
        /// </summary>
        public static readonly string[] Sections = { ToDo, InProgress, Done };

        public DailyConfiguration()
        {
            StateSections = new Dictionary<string, string>();
        }

        /// <summary>
        /// State name to section name.
        /// </summary>
        public Dictionary<string, string> StateSections { get; set; }
    }
}
