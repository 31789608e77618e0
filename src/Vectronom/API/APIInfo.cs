/*
 * Serializable holders for login info, an auth type and token with a virtual Validation task that
 * has no setter or initializer, and for an account's type and ident.
 */
using System.Threading.Tasks;
using Vectronom.API.Schema;

namespace Vectronom.API
{
    [System.Serializable]
    public class IAuthInfo
    {
        public string type;
        public string token;

        public virtual Task<bool> Validation {get;}
    }

    [System.Serializable]
    public class IAccountInfo
    {
        public string type;
        public string ident;
    }
}
