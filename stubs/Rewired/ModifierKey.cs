// Stand-in for Rewired.ModifierKey
namespace Rewired
{
    public enum ModifierKey
    {
        None = 0,
    }
}
