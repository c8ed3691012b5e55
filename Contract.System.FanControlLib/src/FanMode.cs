/*
 * Fan behaviour modes; Invalid, at -1, sits below the valid modes.
 */
namespace Contract.System.FanControlLib
{
    public enum FanMode
    {
        Invalid = -1,
        Quiet = 0,
        Cool = 1,
        Balanced = 2
    }
}
