/*
 * Token for the Microsoft sign-in case, holding one authenticationToken string.
 */
namespace Renverel.Azure
{
    public class MicrosoftAuthenticationToken : AuthenticationToken
    {
        public string authenticationToken;
    }
}
