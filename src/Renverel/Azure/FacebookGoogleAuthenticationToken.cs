/*
 * Token for the Facebook/Google sign-in case, holding one access_token string.
 */
namespace Renverel.Azure
{
    public class FacebookGoogleAuthenticationToken : AuthenticationToken
    {
        public string access_token;
    }
}
