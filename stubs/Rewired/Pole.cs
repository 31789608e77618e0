// Stand-in for Rewired.Pole
namespace Rewired
{
    public enum Pole
    {
        Positive = 0,
        Negative = 1,
    }
}
