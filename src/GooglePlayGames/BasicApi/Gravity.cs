/*
 * Screen positions for popups; each member takes its value from the matching _Gravity member, so
 * values carry straight across.
 */
using GooglePlayGames.Native;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP = _Gravity.TOP,
        BOTTOM = _Gravity.BOTTOM,
        LEFT = _Gravity.LEFT,
        RIGHT = _Gravity.RIGHT,
        CENTER_HORIZONTAL = _Gravity.CENTER_HORIZONTAL
    }
}
