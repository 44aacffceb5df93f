using System;

namespace Valrinor.SDK.IDP
{
    /// <summary>
    /// The game's Facebook IDP class, which IntegratedIDProvider drives by reflection; it stands in for the sign-in service,
    /// answering as the test tells it to.
    /// </summary>
    public class Facebook
    {
        public static bool signedIn;
        public static bool accepts = true;
        public static int logouts;

        public string accessToken { get { return signedIn ? "fb-token" : null; } }
        public string userId { get { return signedIn ? "fb-user" : null; } }
        public bool isAuthorized { get { return signedIn; } }

        public void Initialize(Action<bool> callback) { callback(true); }
        public void Login(Action<bool> callback) { signedIn = accepts; callback(accepts); }
        public void Logout(Action<bool> callback) { signedIn = false; logouts++; callback(true); }
        public void Unregister(Action<bool> callback) { signedIn = false; callback(true); }
        public void Refresh(Action<bool> callback) { callback(signedIn); }
    }
}
