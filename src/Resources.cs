/*
 * Strongly typed accessor for the "myChristmas.Resources" string table embedded in this assembly.
 * The ResourceManager is created on first use and then reused. Every string property passes its
 * own key together with the shared Culture to GetString, so setting Culture changes the language
 * for every lookup that follows.
 */
#region Using Statements
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;



using myChristmas;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
#endregion

namespace myChristmas
{
    /// <summary>
    /// Helper class for resources localization.
    /// </summary>
	[DebuggerNonUserCode(), GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources
    {

        /// <summary>
        /// Stays null until the ResourceManager getter first runs.
        /// </summary>
        private static ResourceManager resourceMan;
		/// <summary>
		/// When null, ResourceManager uses the current UI culture for lookups.
		/// </summary>
		private static CultureInfo resourceCulture;

        /// <summary>
        /// Members are all static; the constructor exists only so the type can be instantiated.
        /// </summary>
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Lazy creation: the first read builds the manager and later reads return the same
                // instance.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's namespace-qualified name,
                    // or every lookup fails.
                    ResourceManager manager = new ResourceManager("myChristmas.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Setting this affects all properties below, since each passes resourceCulture into
        /// GetString.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property's key is the same text as its name; renaming a property without renaming
        /// the resource entry breaks nothing here, but changing the key string does.
        /// </summary>
        internal static string ConfirmEndSession
        {
			get
			{
				return ResourceManager.GetString("ConfirmEndSession", resourceCulture);
			}
        }

        internal static string ConfirmExitSample
        {
			get
			{
				return ResourceManager.GetString("ConfirmExitSample", resourceCulture);
			}
        }

        internal static string ConfirmForceStartGame
        {
			get
			{
				return ResourceManager.GetString("ConfirmForceStartGame", resourceCulture);
			}
        }

        internal static string ConfirmLeaveSession
        {
			get
			{
				return ResourceManager.GetString("ConfirmLeaveSession", resourceCulture);
			}
        }

        internal static string ConfirmMarketplace
        {
			get
			{
				return ResourceManager.GetString("ConfirmMarketplace", resourceCulture);
			}
        }

        /// <summary>
        /// A key separate from ConfirmMarketplace; the two return different entries.
        /// </summary>
        internal static string ConfirmMarketplace1
        {
			get
			{
				return ResourceManager.GetString("ConfirmMarketplace1", resourceCulture);
			}
        }

        internal static string ConfirmQuitGame
        {
			get
			{
				return ResourceManager.GetString("ConfirmQuitGame", resourceCulture);
			}
        }

        /// <summary>
        /// The key is spelled exactly as the property is; the lookup is by this literal string.
        /// </summary>
        internal static string DoNoteDisturb
        {
			get
			{
				return ResourceManager.GetString("DoNoteDisturb", resourceCulture);
			}
        }

        internal static string DoNoteDisturbPurchase
        {
			get
			{
				return ResourceManager.GetString("DoNoteDisturbPurchase", resourceCulture);
			}
        }

        /// <summary>
        /// Standard ResourceManager.GetString returns null when a key is missing, so callers of
        /// these error strings get null rather than an exception.
        /// </summary>
        internal static string ErrorDisconnected
        {
			get
			{
				return ResourceManager.GetString("ErrorDisconnected", resourceCulture);
			}
        }

        internal static string ErrorGamerPrivilege
        {
			get
			{
				return ResourceManager.GetString("ErrorGamerPrivilege", resourceCulture);
			}
        }

        internal static string ErrorHostEndedSession
        {
			get
			{
				return ResourceManager.GetString("ErrorHostEndedSession", resourceCulture);
			}
        }

        internal static string ErrorNetwork
        {
			get
			{
				return ResourceManager.GetString("ErrorNetwork", resourceCulture);
			}
        }

        internal static string ErrorNetworkNotAvailable
        {
			get
			{
				return ResourceManager.GetString("ErrorNetworkNotAvailable", resourceCulture);
			}
        }

        internal static string ErrorRemovedByHost
        {
			get
			{
				return ResourceManager.GetString("ErrorRemovedByHost", resourceCulture);
			}
        }

        internal static string ErrorSessionFull
        {
			get
			{
				return ResourceManager.GetString("ErrorSessionFull", resourceCulture);
			}
        }

        internal static string ErrorSessionNotFound
        {
			get
			{
				return ResourceManager.GetString("ErrorSessionNotFound", resourceCulture);
			}
        }

        internal static string ErrorSessionNotJoinable
        {
			get
			{
				return ResourceManager.GetString("ErrorSessionNotJoinable", resourceCulture);
			}
        }

        /// <summary>
        /// Looked up from the same table as the other errors, using the culture currently set.
        /// </summary>
        internal static string ErrorTrialMode
        {
			get
			{
				return ResourceManager.GetString("ErrorTrialMode", resourceCulture);
			}
        }

        internal static string ErrorUnknown
        {
			get
			{
				return ResourceManager.GetString("ErrorUnknown", resourceCulture);
			}
        }

        internal static string FindSession
        {
			get
			{
				return ResourceManager.GetString("FindSession", resourceCulture);
			}
        }

        internal static string HostSuffix
        {
			get
			{
				return ResourceManager.GetString("HostSuffix", resourceCulture);
			}
        }

        /// <summary>
        /// Resolved on each access rather than cached, so a Culture change takes effect on the next
        /// read.
        /// </summary>
        internal static string Loading
        {
			get
			{
				return ResourceManager.GetString("Loading", resourceCulture);
			}
        }

        internal static string Lobby
        {
			get
			{
				return ResourceManager.GetString("Lobby", resourceCulture);
			}
        }

        internal static string MissingHouse
        {
			get
			{
				return ResourceManager.GetString("MissingHouse", resourceCulture);
			}
        }

        internal static string Music
        {
			get
			{
				return ResourceManager.GetString("Music", resourceCulture);
			}
        }

        internal static string NetworkBusy
        {
			get
			{
				return ResourceManager.GetString("NetworkBusy", resourceCulture);
			}
        }

        internal static string PrivateLiveSession
        {
			get
			{
				return ResourceManager.GetString("PrivateLiveSession", resourceCulture);
			}
        }

        internal static string SantasArrival
        {
			get
			{
				return ResourceManager.GetString("SantasArrival", resourceCulture);
			}
        }

        internal static string SendInvite
        {
			get
			{
				// Last entry; a new string needs both a resource entry and a property of this
				// shape.
				return ResourceManager.GetString("SendInvite", resourceCulture);
			}
        }
    }
}
