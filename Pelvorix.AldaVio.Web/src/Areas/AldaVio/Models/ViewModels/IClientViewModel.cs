/*
 * Lets a view model turn itself into a client context.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels
{
   public interface IClientViewModel
   {
      ClientContext ToClientContext();
   }
}
