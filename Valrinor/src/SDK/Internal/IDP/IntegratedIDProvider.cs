/*
 * Wraps an identity-provider implementation found by reflection and forwards calls to it by method
 * name. Create scans loaded assemblies whose full name contains "Assembly-CSharp" for a public
 * type in the Valrinor.SDK.IDP namespace whose name matches the provider code, ignoring case, and
 * instantiates it. Login, Logout and Unregister also record or clear the last used provider code
 * in PlayerPrefs, so it persists between runs.
 */
using System;
using System.Linq;
using System.Reflection;

using Valrinor.Base;
using Valrinor.SDK.Editor;

namespace Valrinor.SDK.Internal.IDP
{
	internal class IntegratedIDProvider
	{
		public string idpCode { get; private set; }
		private object impl { get; set; }
		private Type type { get; set; }

		/// <summary>
		/// Initialize IntegrateIdProvider(FB etc.)
		/// </summary>
		public static void Initialize()
		{
			// Only Facebook is set up here, and only when the shared data enables it. If no
			// implementation is found, Create returns null and the null-conditional call skips
			// Initialize.
			NZDebug.Verbose ("IntegratedIDProvider::Initialize");
			if (NZSharedData.instance.useFacebook) {
				IntegratedIDProvider fb = IntegratedIDProvider.Create (NZIdpAccount.NZIdpCode.Facebook);
				fb?.Initialize ((bool success) => {
					NZDebug.Verbose ("FB Initialized");
				});
			}
		}

		public static bool IsIntegrated(string idpCode)
		{
			if (idpCode == NZIdpAccount.NZIdpCode.Facebook)
				return true;

			return false;
			
		}

		public static string lastIdpCode {
			get {
				// The value defaults to null when no code has been stored.
				string lastIdp = UnityEngine.PlayerPrefs.GetString ("NZ_LastIdpCode", null);

				return lastIdp;
			}
			private set {
				UnityEngine.PlayerPrefs.SetString ("NZ_LastIdpCode", value);
			}
		}
		
		public string accessToken {
			get {
				if (impl == null)
					return null;

				// Reads the implementation's public accessToken property by name. A missing
				// property or a non-string value throws here.
				return (string)type.GetProperty("accessToken").GetValue(impl, new object[]{});
			}
		}

		public string userId {
			get {
				if (impl == null)
					return null;

				return (string)type.GetProperty ("userId").GetValue (impl, new object[]{});
			}
		}

		public bool isAuthorized {
			get {
				if (impl == null)
					return false;

				return (bool)type.GetProperty ("isAuthorized").GetValue (impl, new object[]{});
			}
		}

		public static IntegratedIDProvider Create(string idpCode)
		{
			IntegratedIDProvider provider = new IntegratedIDProvider ();

			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if (a.FullName.Contains("Assembly-CSharp")) {
					foreach (Type t in a.GetTypes().Where(x => x.IsPublic).Where(x => x.Namespace == "Valrinor.SDK.IDP")) {
						// The comparison ignores case, so a code "facebook" matches a type named
						// Facebook. The first match wins.
						if (string.Compare (t.Name, idpCode, true) == 0) {
							provider.idpCode = idpCode;
							provider.type = t;
							provider.impl = Activator.CreateInstance (t);

							return provider;
						}
					}
				}
			}

			NZDebug.Warning ("IntegratedIDProvider::Create : impl not found / " + idpCode);

			return null;
		}

		public void Initialize(Action<bool> callback)
		{
			NZDebug.Verbose ("IntegratedIDProvider::Initialize" + idpCode);
			// Only Initialize catches failures of the reflected call. The other forwarding methods
			// let exceptions propagate to the caller.
			try {
				object[] args = new object[]{callback};
				type.InvokeMember ("Initialize", BindingFlags.InvokeMethod, null, impl, args);
			} catch (Exception e) {
				NZDebug.Error ("IntegratedIDProvider::Initialize()");
				NZDebug.Exception (e);
			}
		}

		public void Login(Action<bool> callback)
		{
			NZDebug.Verbose ("IntegratedIDProvider::Login" + idpCode);
			
			object[] args = new object[]{callback};
			type.InvokeMember ("Login", BindingFlags.InvokeMethod, null, impl, args);
			// The code is recorded once Login returns, regardless of what the callback reports.
			lastIdpCode = idpCode;
		}
		
		public void Logout(Action<bool> callback)
		{
			NZDebug.Verbose ("IntegratedIDProvider::Logout : " + idpCode);
			
			object[] args = new object[]{callback};
			type.InvokeMember ("Logout", BindingFlags.InvokeMethod, null, impl, args);
			// Cleared so that lastIdpCode no longer names this provider after logout.
			lastIdpCode = null;
		}

		public void Unregister(Action<bool> callback)
		{
			NZDebug.Verbose ("IntegratedIDProvider::Unregister" + idpCode);

			object[] args = new object[]{callback};
			type.InvokeMember ("Unregister", BindingFlags.InvokeMethod, null, impl, args);
			lastIdpCode = null;
		}

		public void Refresh(Action<bool> callback)
		{
			NZDebug.Verbose ("IntegratedIDProvider::Refresh" + idpCode);

			object[] args = new object[]{callback};
			type.InvokeMember ("Refresh", BindingFlags.InvokeMethod, null, impl, args);
		}			
	}

} // namespace
