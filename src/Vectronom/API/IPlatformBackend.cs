/*
 * Abstracts a platform backend: an initialization flag and method, an Update method, an
 * achievement call taking a name, auth info fetched asynchronously and user info returned
 * directly.
 */
using System.Threading.Tasks;
using Vectronom.API.Schema;

namespace Vectronom.API
{
    public interface IPlatformBackend
    {
        bool IsInitialized { get; }
        
        void Initialize();
        
        void Update();

        void GetAchievement(string achievement);
        
        Task<IAuthInfo> GetAuthInfo();

        UserDef GetUserInfo();
    }
}
