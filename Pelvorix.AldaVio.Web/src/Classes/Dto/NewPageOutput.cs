/*
 * Data contract for one page of results: the items on that page, plus flags that say whether it is
 * the first page and whether it is the last.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    [DataContract]
    public class NewPageOutput
    {
        [DataMember]
        public List<NewPageOutputItem> Items { get; set; }
        [DataMember]
        public bool IsLastPage { get; set; }
        [DataMember]
        public bool IsFirstPage { get; set; }
    }
}
