/*
 * Names the three grants the token client can request; numbering starts at 1, so the default value
 * 0 is none of them.
 */
namespace IXDELIO.SDK.Authorization
{
    internal enum GrantType
    {
        Password = 1,
        AuthorizationCode = 2,
        RefreshToken = 3
    }
}
