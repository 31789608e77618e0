// Stand-in for UnityEngine.CreateAssetMenuAttribute
namespace UnityEngine
{
    public sealed class CreateAssetMenuAttribute : System.Attribute
    {
        public CreateAssetMenuAttribute() { }
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
