/*
 * Names three URL kinds with the explicit values 0, 1 and 2.
 */
namespace IXDELIO.Models
{
    public enum UrlType
    {
        AuthorizationServerUrl = 0,
        RedirectUrl = 1,
        SearchUrl = 2
    }
}
