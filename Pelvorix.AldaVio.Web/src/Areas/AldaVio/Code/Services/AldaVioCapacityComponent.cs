/*
 * Reads team capacity settings straight from the configuration tables through the SQL component
 * base class: days-off ranges, weekend days and per-activity capacity. Each method follows the
 * same sequence: PrepareSqlBatch, AddStatement, bind the GUID parameters, then read rows from
 * ExecuteReader. All of this happens inside a using block that disposes the batch. Every query
 * also filters on @PartitionId, which these methods do not bind themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.AldaVio.Core;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public class AldaVioCapacityComponent : TeamFoundationSqlResourceComponent
    {
        /// <summary>
        /// Holds one capacity row, a capacity value and its activity name. Either property keeps
        /// its default when its column was null.
        /// </summary>
        public class MemberCapacity
        {
            public double Capacity { get; set; }

            public String Activity { get; set; }
        }

        /// <summary>
        /// Rows whose start or end is null are skipped, so the result can hold fewer entries than
        /// matching rows. When nothing matches, it is an empty list, not null.
        /// </summary>
        public IEnumerable<DateRange> GetTeamMemberDaysOff(Guid teamId, Guid teamMemberId, Guid iterationId)
        {
            using (PrepareSqlBatch())
            {
                AddStatement(
                    @"
                    SELECT StartTime, EndTime
                        FROM tbl_TeamConfigurationCapacityDaysOffRange 
                        WHERE PartitionId = @PartitionId 
                            AND TeamId = @teamId
                            AND IterationId = @iterationId
                            AND TeamMemberId = @teamMemberId");

                BindGuid("@teamId", teamId);
                BindGuid("@iterationId", iterationId);
                BindGuid("@teamMemberId", teamMemberId);

                var daysOff = new List<DateRange>();
                using (var reader = ExecuteReader())
                {
                    {
                        while (reader.Read())
                        {
                            var start = reader.GetSqlDateTime(0);
                            var end = reader.GetSqlDateTime(1);
                            if (!start.IsNull && !end.IsNull)
                            {
                                daysOff.Add(new DateRange { Start = start.Value, End = end.Value });
                            }
                        }
                    }
                }

                return daysOff;
            }
        }

        /// <summary>
        /// Calls the member query with Guid.Empty as the member id, so it returns the ranges stored
        /// under that id for the given team and iteration.
        /// </summary>
        public IEnumerable<DateRange> GetTeamDaysOff(Guid teamId, Guid iterationId)
        {
            return GetTeamMemberDaysOff(teamId, Guid.Empty, iterationId);
        }

        /// <summary>
        /// The set starts with all seven days, and each DayOfWeekId row read below removes one of
        /// them.
        /// </summary>
        public IList<string> GetTeamWorkingDays(Guid teamId)
        {
            var workingDayList = new HashSet<DayOfWeek>
            {
                DayOfWeek.Friday, DayOfWeek.Monday, DayOfWeek.Saturday,
                DayOfWeek.Sunday, DayOfWeek.Thursday, DayOfWeek.Tuesday, DayOfWeek.Wednesday
            };

            using (PrepareSqlBatch())
            {
                AddStatement(
                    "SELECT DayOfWeekId FROM tbl_TeamConfigurationWeekends WHERE PartitionId = @PartitionId AND TeamId = @teamId");
                BindGuid("@teamId", teamId);

                using (var reader = ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var dayId = reader.GetInt32(0);
                        // The stored integer is cast to DayOfWeek, where Sunday is 0 and Saturday
                        // is 6, so rows 0 and 6 leave Monday through Friday. A repeated or
                        // out-of-range id finds nothing to remove and changes nothing.
                        workingDayList.Remove((DayOfWeek) dayId);
                    }
                }

                // Days come back as enum names such as "Monday", in the set's enumeration order,
                // which HashSet does not define as weekday order.
                return workingDayList.Select(x => x.ToString()).ToList();
            }
        }

        /// <summary>
        /// A row is kept when either column is non-null; when both are null, the row is dropped.
        /// </summary>
        public IList<MemberCapacity> GetTeamMemberCapacity(Guid teamId, Guid teamMemberId, Guid iterationId)
        {
            using (PrepareSqlBatch())
            {
                AddStatement(
                    @"
                    SELECT Capacity, Activity 
                        FROM tbl_TeamConfigurationCapacity 
                        WHERE PartitionId = @PartitionId 
                            AND TeamId = @teamId
                            AND IterationId = @iterationId
                            AND TeamMemberId = @teamMemberId");

                BindGuid("@teamId", teamId);
                BindGuid("@iterationId", iterationId);
                BindGuid("@teamMemberId", teamMemberId);

                var capacities = new List<MemberCapacity>();
                using (var reader = ExecuteReader())
                {
                    {
                        while (reader.Read())
                        {
                            var capacity = new MemberCapacity();

                            bool includeValue = false;

                            // The capacity column is read as a 4-byte SqlSingle and widened to
                            // double. A null capacity leaves Capacity at 0, so a row of (null,
                            // "Design") yields Capacity 0 and Activity "Design".
                            var doubleValue = reader.GetSqlSingle(0);
                            if (!doubleValue.IsNull)
                            {
                                capacity.Capacity = doubleValue.Value;
                                includeValue = true;
                            }

                            var stringValue = reader.GetSqlString(1);
                            if (!stringValue.IsNull)
                            {
                                capacity.Activity = stringValue.Value;
                                includeValue = true;
                            }

                            if (includeValue)
                                capacities.Add(capacity);
                        }
                    }
                }

                return capacities;
            }
        }
    }
}
