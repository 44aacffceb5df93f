// Stand-in for the game's Facebook IDP class (the maker's Facebook adapter, compiled into the game's Assembly-CSharp)
// and the Facebook sign-in service behind it: IntegratedIDProvider finds it by reflection in namespace Valrinor.SDK.IDP.
// The run sets the sign-in state: whether the player is signed in and whether the sign-in dialog is accepted.
using System;

namespace Valrinor.SDK.IDP
{
    public class Facebook
    {
        public static bool signedIn;
        public static bool accepts = true;

        public string accessToken { get { return signedIn ? "fb-token" : null; } }
        public string userId { get { return signedIn ? "fb-user" : null; } }
        public bool isAuthorized { get { return signedIn; } }

        public void Initialize(Action<bool> callback) { callback(true); }
        public void Login(Action<bool> callback) { signedIn = accepts; callback(accepts); }
        public void Logout(Action<bool> callback) { signedIn = false; callback(true); }
        public void Unregister(Action<bool> callback) { signedIn = false; callback(true); }
        public void Refresh(Action<bool> callback) { callback(signedIn); }
    }
}
