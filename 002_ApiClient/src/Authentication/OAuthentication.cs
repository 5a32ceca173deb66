/*
 * Holds credentials and a token. Before each call, when Token is non-empty, it sets the request's
 * authentication header from TokenType and Token; after the call it does nothing.
 */
namespace ApiClient.Authentication
{
    public class OAuthentication: IAuthentication
    {
        public string UserName { get; set; }
        public string Password { get; set; }

        public string Token { get; set; }

        public string TokenType { get; set; }

        public void PreProcess(IApiRequest request)
        {
            if(!string.IsNullOrEmpty(Token))
            {
                request.SetAuthentication(TokenType, Token);
            }
        }

        public void PostProcess(IApiRequest request)
        {
        }
    }
}
