/*
 * String constants naming the sign-up, sign-in and profile-editing policies.
 */
namespace FenlaRo.SDK
{
	public static class AuthenticationPolicy
    {
        public const string Signup = @"B2C_1_FenlaRoSignUp";
        public const string SignIn = @"B2C_1_FenlaRoSignin";
        public const string EditProfile = @"B2C_1_FenlaRo_EditProfile";
    }
}
