/*
 * Maps an animation kind and a show or hide usage to the resource key of a storyboard, which
 * BaseCustomWindow.GetAnimation then looks up with TryFindResource.
 */
namespace Dravoto.CustomControls
{
    public static class AnimationTypeExtensions
    {
        #region Constants

        private const string ShowAnimationOpacityOnly = "PART_ShowOpacityOnlyAnimation";

        private const string ShowAnimationOpacityResize = "PART_ShowOpacityResizeAnimation";

        private const string HideAnimationOpacityOnly = "PART_HideOpacityOnlyAnimation";

        private const string HideAnimationOpacityResize = "PART_HideOpacityResizeAnimation";

        #endregion

        #region Methods

        /// <summary>
        /// A two-level switch: the type picks the family and the usage picks show or hide. For
        /// example, OpacityResize with HideWindow gives the hide opacity-resize key. Any other
        /// combination, including AnimationType.None or an unknown usage, yields an empty string,
        /// which GetAnimation treats as no animation.
        /// </summary>
        public static string GetAnimationName(this AnimationType animationType, AnimationUsage animationUsage)
        {
            switch (animationType)
            {
                case AnimationType.OpacityOnly:
                    switch (animationUsage)
                    {
                        case AnimationUsage.ShowWindow:
                            return ShowAnimationOpacityOnly;
                        case AnimationUsage.HideWindow:
                            return HideAnimationOpacityOnly;
                        default:
                            return string.Empty;
                    }

                case AnimationType.OpacityResize:
                    switch (animationUsage)
                    {
                        case AnimationUsage.ShowWindow:
                            return ShowAnimationOpacityResize;
                        case AnimationUsage.HideWindow:
                            return HideAnimationOpacityResize;
                        default:
                            return string.Empty;
                    }
            }

            return string.Empty;
        }

        #endregion
    }
}
