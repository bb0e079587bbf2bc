/*
 * Animation kinds, and whether an animation is for showing or for hiding a window.
 */
namespace Dravoto.CustomControls
{
    public enum AnimationType
    {
        None,
        OpacityOnly,
        OpacityResize
    }

    public enum AnimationUsage
    {
        ShowWindow,
        HideWindow
    }
}
