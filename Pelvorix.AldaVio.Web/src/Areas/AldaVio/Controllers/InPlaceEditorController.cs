/*
 * Saves one field of a backlog work item posted from an in-place editor and sends back that
 * field's display text as JSON. The steps run in a fixed order: load the item, set the field by
 * reference name, save it, build the presenter's view model from the saved item, then pick out the
 * matching custom field. Any failure along the way is logged and rethrown wrapped.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    public abstract class InPlaceEditorController : AldaVioAgileController
    {
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IBacklogItemPresenter backlogItemPresenter;
        protected override BoardType BoardType => BoardType.ProductBacklog;

        public InPlaceEditorController(IApplicationContextInitializer applicationContextInitializer, IBacklogItemRepository backlogItemRepository, IBacklogItemPresenter backlogItemPresenter) : base(applicationContextInitializer)
        {
            this.backlogItemRepository = backlogItemRepository;
            this.backlogItemPresenter = backlogItemPresenter;
        }

        [HttpPost]
        public ActionResult SaveEditableValue(int id, string referenceName, string value)
        {
            try
            {
                var workItem = backlogItemRepository.GetBacklogItem(id);
                // The field is looked up by its reference name and set to the raw posted string,
                // so any conversion depends on the field itself.
                workItem.Fields[referenceName].Value = value;
                backlogItemRepository.Save(workItem);

                var workItemViewModel = backlogItemPresenter.GetBacklogItemViewModel(workItem);
                // Single throws when no custom field, or more than one, has this reference name,
                // so that case ends up in the catch block after the item has already been saved.
                var customFieldViewModel =
                    workItemViewModel.CustomFields.Single(x => x.ReferenceName == referenceName);

                // Returns the formatted text of the custom field, not the posted value, so the
                // editor shows the value as the presenter renders it.
                return Json(new
                {
                    value = customFieldViewModel.ToString()
                });
            }
            catch (Exception exception)
            {
                LogException(exception);
                // The original exception is kept as the inner exception, so the logged and
                // rethrown errors carry the same cause.
                throw new InvalidOperationException("An error occured while saving the editable value", exception);
            }
        }
    }
}
