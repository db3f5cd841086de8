using System;
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.NewLobby;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class MeetingListTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        private List<MeetingRoomInfo> List(long start, long end)
        {
            AccountBaseResult result = null;
            new WebServiceRoomManagementHelper().GetMeetingRoomList(start, end, r => result = r);
            Assert.True(UnityHost.RunUntil(() => result != null, 1800));
            Assert.Equal(1, result.nResultCode);
            return (List<MeetingRoomInfo>)result.GetResultObject();
        }

        [Fact]
        public void MeetingListHoldsOnlyTheMeetingsOfTheAskedDays()
        {
            VRMeetingDataManager.instance.UsersData.AddUser("guid-3", "Cy", UserStatus.Available, UserRelationship.Myself);
            world.Server.AddRoom("777001", "11", "22", "cy-id", 5000, 8600, "Weekly");

            Assert.Contains(List(0, 6000), m => m.roomId == "777001" && m.hostCode == "11" && m.description == "Weekly");
            Assert.DoesNotContain(List(9000, 20000), m => m.roomId == "777001");
        }
    }
}
