/*
 * Declares an empty ClientContextHelper class and ClientResourceList, a string-to-string
 * dictionary. ClientResourceList adds a one-argument Add overload and a private helper that reads
 * a member's name from a lambda such as () => Title.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels
{
    public class ClientContextHelper
    {
    }
}

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client
{
    public class ClientResourceList : Dictionary<string, string>
    {
        public void Add(string resource)
        {
        }

        private string GetNameOf<T>(Expression<System.Func<T>> property)
        {
            return (property.Body as MemberExpression).Member.Name;
        }
    }
}
