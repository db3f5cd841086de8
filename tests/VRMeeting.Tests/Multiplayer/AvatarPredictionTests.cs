using CommonComponent;
using UnityEngine;
using Xunit;

namespace VRMeeting.Tests.Multiplayer
{
    public class AvatarPredictionTests
    {
        [Fact]
        public void ARemoteHeadGlidesTowardEachReceivedPositionInsteadOfJumping()
        {
            AvatarPredictor predictor = new AvatarPredictor();
            IPositionPrediction head = predictor.HeadPredictor.PositionPrediction;
            Assert.False(head.IsValid());

            head.SetPosition(Vector3.zero);
            head.SetPosition(new Vector3(1f, 0f, 0f));

            Vector3 firstFrame = head.GetPosition();
            Vector3 secondFrame = head.GetPosition();
            Assert.True(head.IsValid());
            Assert.Equal(0.2f, firstFrame.x, 4);
            Assert.Equal(0.36f, secondFrame.x, 4);
            Assert.Equal(1f, head.GetSourcePosition().x, 4);
        }
    }
}
