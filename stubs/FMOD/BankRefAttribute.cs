// Stand-in for FMODUnity.BankRefAttribute
namespace FMODUnity
{
    public class BankRefAttribute : UnityEngine.PropertyAttribute
    {
        public BankRefAttribute() { }
    }
}
