// Stand-in for Thinktecture.IdentityModel.Client (no registry serves it): the sign-in window's answer,
// which the PrideNex stand-in hands from CreateCodeFlow to ValidateSignIn.
namespace Thinktecture.IdentityModel.Client
{
    public class AuthorizeResponse
    {
        public string Error { get; set; }
    }
}
