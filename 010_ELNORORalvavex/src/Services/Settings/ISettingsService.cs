/*
 * Exposes app settings. Identifiers, delays and service-center data are read-only, while
 * timestamps for update and push checks, the stored user, push token, consent flags, seen pages,
 * credentials and theme can be set. InitSettings is a separate call that the interface does not
 * tie to any other member.
 */
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Interfaces;

namespace ELNORO.Ralvavex.Services.Settings
{
    public interface ISettingsService
    {
        public string AppId { get;}
        public string AppstoreId { get; }
        public string PlaystoreId { get; }
        /// <summary>
        /// Both delays are plain ints, and the interface does not fix their unit.
        /// </summary>
        public int ShortDelay { get; }
        public int LongDelay { get; }
        public string AppType { get; }
        public string ServiceRequestType { get; }
        public string ServiceRequestTopic { get; }
        public string ServiceCenterCall { get; }
        public string ServiceCenterNr { get; }
        public string ServiceCenterMail { get; }
        public DateTime AppUpdateNotification { get; set; }
        public DateTime AppUpdateLastCheck { get; set; }
        public DateTime AppUpdateLastReminder { get; set; }
        public DateTime LastPushReg { get; set; }

        public DateTime LastPushPermission { get; set; }
        public bool WebwoPush { get; }

        /// <summary>
        /// Typed as IUser, so any implementation of that interface can be stored.
        /// </summary>
        public IUser User { get; set; }
        public bool PushEnabled { get; }
        public string PushToken { get; set; }
        public bool LogEnabled { get; }
        public bool TermsAndConditions{ get; set; }
        public bool AppContentPages { get; set; }
        public List<SeenAppPage> SeenAppPages { get; set; }
        /// <summary>
        /// UserName, UserPassword, SecurityToken and SecurityTokenValidTo repeat the members
        /// ILoginService declares, with the same types.
        /// </summary>
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public string SecurityToken { get; set; }
        public DateTime SecurityTokenValidTo { get; set; }
        public Theme AppTheme { get; set; }

        public void InitSettings();
    }
}
