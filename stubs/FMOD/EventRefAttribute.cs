// Stand-in for FMODUnity.EventRefAttribute
namespace FMODUnity
{
    public class EventRefAttribute : UnityEngine.PropertyAttribute
    {
        public EventRefAttribute() { }
    }
}
