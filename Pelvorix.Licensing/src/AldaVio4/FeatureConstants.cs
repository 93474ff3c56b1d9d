/*
 * Holds GUID-style identifiers for AldaVio4 features and for the bundles that group them. The
 * Features property gathers these identifiers into a list.
 */
using System.Collections.Generic;

namespace Pelvorix.Licensing.AldaVio4
{
    public class FeatureConstants
    {
        public const string ProductBacklog = "{EE89CD2B-DC53-4EBD-B006-189045590244}";

        public const string SprintBacklog = "{3A7B4F08-E8B6-4484-AE52-596BD51EFA83}";

        public const string FastTrack = "{91409993-41D6-438F-AC01-54726BC4261A}";

        public const string EstimationBoard = "{38A43B67-B475-4F6E-BAD7-361AC67104EB}";

        public const string Dashboard = "{1C558E5B-88D1-4042-B299-D01529A2A392}";
        public const string ProductManagement = "{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}";

        // Bundles
        public const string BundleEnterprise = "{73DC30CE-7694-4420-BE7E-3CADA6E5B194}";

        public const string BundleCommunity = "{7E51E210-6714-490E-B938-E892F849C735}";
        
        /// <summary>
        /// The getter builds a new list on each access, so a caller that changes it affects no
        /// other caller.
        /// </summary>
        public static List<string> Features
        {
            get
            {
                List<string> features = new List<string>();
                // The list holds five features first, then the two bundle identifiers, seven
                // entries in all.
                features.Add(ProductBacklog);
                features.Add(SprintBacklog);
                features.Add(FastTrack);
                features.Add(EstimationBoard);
                features.Add(Dashboard);
                features.Add(BundleEnterprise);
                features.Add(BundleCommunity);
                return features;
            }
        }
    }
}
