/*
 * Thrown by Points when a series has fewer than two dates; its message comes from the
 * ReportInvalidDate resource.
 */
using System;
using Pelvorix.AldaVio.Properties;

namespace Pelvorix.AldaVio.Daos
{
  public class SprintDateRangeException : Exception
  {
    public override string Message
    {
      get { return Resources.ReportInvalidDate; }
    }
  }
}
