/*
 * Two spinner rotation directions, stored as the values 0 and 1.
 */
namespace Fenestra
{
    public enum BizzySpinnerDirection
    {
        Clockwise = 0,
        CounterClockwise = 1
    }
}
