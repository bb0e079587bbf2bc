/*
 * Checks that DelegateCommand runs its action on each Execute, whatever the parameter. Checks that
 * each AnimationType and AnimationUsage pair gives its storyboard key, with an empty string for
 * None or for a usage value the mapping doesn't know.
 */
using Dravoto.CustomControls;
using Dravoto.CustomControls.Commands;
using Xunit;

namespace Tests.CustomControls
{
    public class CustomControlsTests
    {
        [Fact]
        public void DelegateCommand_runs_its_action_and_is_always_executable()
        {
            var runs = 0;
            var command = new DelegateCommand(() => runs++);
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            // The parameter is ignored, so this call counts as a second run, giving 2.
            command.Execute("ignored");
            Assert.Equal(2, runs);
        }

        [Fact]
        public void AnimationTypeExtensions_gives_the_storyboard_key_for_each_type_and_use()
        {
            Assert.Equal("PART_ShowOpacityOnlyAnimation", AnimationType.OpacityOnly.GetAnimationName(AnimationUsage.ShowWindow));
            Assert.Equal("PART_HideOpacityOnlyAnimation", AnimationType.OpacityOnly.GetAnimationName(AnimationUsage.HideWindow));
            Assert.Equal("PART_ShowOpacityResizeAnimation", AnimationType.OpacityResize.GetAnimationName(AnimationUsage.ShowWindow));
            Assert.Equal("PART_HideOpacityResizeAnimation", AnimationType.OpacityResize.GetAnimationName(AnimationUsage.HideWindow));
            Assert.Equal(string.Empty, AnimationType.None.GetAnimationName(AnimationUsage.ShowWindow));
            // A cast value outside the usages above still gives an empty key rather than throwing.
            Assert.Equal(string.Empty, AnimationType.OpacityOnly.GetAnimationName((AnimationUsage)7));
        }
    }
}
