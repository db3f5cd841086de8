/*
 * Picks one state on the talking layer from the pose and the talking pose and crossfades to it
 * over 0.2, skipping calls that change neither value.
 */
namespace LanneVo
{
    /// <summary>Body language while talking: the talking animation of the current pose (standing or sitting) and strength.</summary>
    public class LanneVoTalkingAnimationController
    {
        private readonly LanneVoAnimationController animationController;
        private readonly LanneVoController avatarController;

        public PoseType Pose { get; private set; }
        public TalkingPose TalkingPose { get; private set; }

        public LanneVoTalkingAnimationController(LanneVoAnimationController animationController, LanneVoController avatarController)
        {
            this.animationController = animationController;
            this.avatarController = avatarController;
        }

        public void SetTalkinPose(PoseType pose, TalkingPose talkingPose)
        {
            // An unchanged pair returns early, so the state is not played again.
            if (pose == Pose && talkingPose == TalkingPose)
            {
                return;
            }
            Pose = pose;
            TalkingPose = talkingPose;
            // None goes to the empty state; otherwise the enum names are joined, e.g. pose P with
            // talking pose T gives "Talking Layer.P_T".
            string state = talkingPose == TalkingPose.None ? "Talking Layer.Empty" : "Talking Layer." + pose + "_" + talkingPose;
            animationController.Play(state, 0.2f);
        }
    }
}
