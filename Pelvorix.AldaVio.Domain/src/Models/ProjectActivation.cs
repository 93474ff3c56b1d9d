/*
 * Serializable settings holding whether project activation is switched on and the IDs of the
 * activated projects; a new instance is switched off and has an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Pelvorix.AldaVio.Domain.Models
{
    [DataContract]
    [Serializable]
    public class ProjectActivation
    {
        [DataMember]
        public bool EnableProjectActivation { get; set; }

        [DataMember]
        public List<Guid> ActivatedProjects { get; set; }

        public ProjectActivation()
        {
            this.EnableProjectActivation = false;
            this.ActivatedProjects = new List<Guid>();
        }
    }
}
