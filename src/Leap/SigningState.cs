/*
 * Sign-in and sign-out callbacks plus a sign-in state enum. State-change handlers receive the new
 * state together with its LeapResult.
 */
namespace Leap {
    public delegate void SignInEventHandler(LeapResult result);

    public delegate void SignOutEventHandler(LeapResult result);

    public enum SigningState
    {
        SignedOut = 0,
        SigningIn = 1,
        SignedIn = 2,
        NetworkException = 3,
        Error = 4,
    }

    public delegate void StateChangeEventHandler(SigningState state, LeapResult result);
}
