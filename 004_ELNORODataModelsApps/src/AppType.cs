/*
 * Lists the app kinds as named integer values, starting at 1.
 */
namespace ELNORO.Data.Models.Apps
{
    public enum AppType
    {
        /// <summary>
        /// Every value is set explicitly, so reordering members keeps their numbers; no member is
        /// 0, so default(AppType) matches none of them.
        /// </summary>
        Ralvavex                  = 1,
        Platform                = 2,
        AgrarDialog             = 3,
        AgrarKiosk              = 4,
        AgrarTV                 = 5,
        AgrarTV_HD              = 6,
        AgrarWetter             = 7,
        AgrarWetter_HD          = 8,
        BBCH                    = 9,
        Krankheiten             = 10,
        Schaedlinge             = 11,
        Ungraeser               = 12,
        Unkraeuter              = 13,
        Haendler                = 14,
        AgrarBestimmer          = 15,
    }
}
