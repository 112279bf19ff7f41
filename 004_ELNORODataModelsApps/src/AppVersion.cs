/*
 * Holds one app's version and grace state in settable properties; only the constructor sets
 * anything, and it sets both flags to false.
 */
using System;

namespace ELNORO.Data.Models.Apps
{
    public class AppVersion
    {
        public DateTime Update { get; set; }

        public string Version { get; set; }

        public bool IsGrace { get; set; }

        public bool IsLocked { get; set; }
        
        /// <summary>
        /// The grace dates stay DateTime.MinValue until assigned, and nothing here ties them to
        /// GracePeriode.
        /// </summary>
        public DateTime GraceStartDate { get; set; }

        public DateTime GraceAbsoluteEndDate { get; set; }

        public DateTime GraceEndDate { get; set; }

        public int GracePeriode { get; set; }

        public AppVersion()
        {
            IsGrace = false;
            IsLocked = false;
        }
    }
}
