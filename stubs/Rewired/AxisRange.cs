// Stand-in for Rewired.AxisRange
namespace Rewired
{
    public enum AxisRange
    {
        Negative = 2,
        Positive = 1,
    }
}
