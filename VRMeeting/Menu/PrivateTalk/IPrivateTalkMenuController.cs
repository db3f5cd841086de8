/*
 * Abstract base for the private-talk menu, keeping the peer's user id, the talk status, the hold
 * flag and three callbacks that subclasses invoke with that id when the user acts.
 * RegisterCallback and ShowMenu must run before any button press, or the callbacks are skipped and
 * the id is null.
 */
using System;
using UnityEngine;
using VRMeeting.PrivateTalk;

namespace VRMeeting.Menu.PrivateTalk
{
    public abstract class IPrivateTalkMenuController : MenuController
    {
        protected Action<string, bool> holdTalkCallback;
        protected Action<string> talkCancelCallback;
        protected Action<string> agreeTalkCallback;
        
        protected string userId;
        public byte VoiceGroupId;

        [SerializeField] protected PrivateTalkStatus status;
        public PrivateTalkStatus Status => status;

        [SerializeField] protected bool isHolding;
        public bool IsHolding => isHolding;

        public virtual void RegisterCallback(Action<string, bool> holdTalkCallback,
                                             Action<string> allowTalkCallback,
                                             Action<string> talkCancelCallback)
        {
            this.holdTalkCallback = holdTalkCallback;
            // The second parameter is stored as agreeTalkCallback, which fires when an invite is
            // accepted.
            this.agreeTalkCallback = allowTalkCallback;
            this.talkCancelCallback = talkCancelCallback;
        }

        public virtual void ShowMenu(string userId)
        {
            this.userId = userId;
        }

        public virtual void UpdateWaitingTime(int time)
        {
        }

        public virtual void SetStatus(PrivateTalkStatus nextMenuStatus)
        {
            status = nextMenuStatus;
        }
    }
}
