/*
 * Empty base class, so the two sign-in token types can share one type.
 */
namespace Renverel.Azure
{
    public class AuthenticationToken
    {
    }
}
