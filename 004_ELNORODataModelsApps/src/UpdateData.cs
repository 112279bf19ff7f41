/*
 * Holds last-update timestamps: one general timestamp and one each for pathogen, disease, weed and
 * grass weed high-res data.
 */
using System;

namespace ELNORO.Data.Models.Apps
{
    public class UpdateData
    {
        public DateTime LastUpdate { get; set; }

        public DateTime LastUpdateHiResPathogen { get; set; }

        public DateTime LastUpdateHiResDisease { get; set; }

        public DateTime LastUpdateHiResWeed { get; set; }

        public DateTime LastUpdateHiResGrassWeed { get; set; }
    }
}
