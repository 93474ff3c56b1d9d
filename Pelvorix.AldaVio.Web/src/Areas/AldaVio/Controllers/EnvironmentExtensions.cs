/*
 * Extension methods on any object that ignore the receiver and return fixed answers: IsTfs2017
 * gives true and the four others give false, even when called on null.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    public static class EnvironmentExtensions
    {
        public static bool IsTfs2017(this object value)
        {
            return true;
        }

        public static bool IsTfs2015u2(this object value)
        {
            return false;
        }

        public static bool IsTfs2015(this object value)
        {
            return false;
        }

        public static bool IsTfs2013(this object value)
        {
            return false;
        }

        public static bool IsTfs2012(this object value)
        {
            return false;
        }
    }
}
