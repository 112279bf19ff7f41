/*
 * Describes what an update covers: three flags, two id lists and URL strings. The URLs are grouped
 * as database URLs, data-set URLs, and filter-layer and crop zip URLs for each of pathogen,
 * disease, weed and grass weed.
 */
using System.Collections.Generic;

namespace ELNORO.Data.Models.Apps
{
    public class UpdateInfo
    {
        public bool Bvl { get; set; }

        public bool Diagnosis { get; set; }

        public bool Products { get; set; }

        /// <summary>
        /// The type never creates these lists, so they stay null until a caller assigns them.
        /// </summary>
        public List<int> PathogenIds { get; set; }

        public List<int> ProductIds { get; set; }

        /// <summary>
        /// Every URL is a plain string with no format check; a URL left unassigned stays null.
        /// </summary>
        public string BvlDbUrl { get; set; }

        public string DiagnosisDbUrl { get; set; }

        public string PathogenDiagnosisDbUrl { get; set; }

        public string DiseaseDiagnosisDbUrl { get; set; }

        public string WeedDiagnosisDbUrl { get; set; }

        public string GrassWeedDiagnosisDbUrl { get; set; }

        public string ProductsDbUrl { get; set; }

        public string ProductDsUrl { get; set; }

        public string BvlProductDsUrl { get; set; }

        public string PathogenFilterLayerZipUrl { get; set; }

        public string DiseaseFilterLayerZipUrl { get; set; }

        public string WeedFilterLayerZipUrl { get; set; }

        public string GrassWeedFilterLayerZipUrl { get; set; }

        public string PathogenCropZipUrl { get; set; }

        public string DiseaseCropZipUrl { get; set; }

        public string WeedCropZipUrl { get; set; }

        public string GrassWeedCropZipUrl { get; set; }
    }
}
