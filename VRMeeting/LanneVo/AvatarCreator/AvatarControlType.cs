/*
 * Two modes for driving an avatar, with default enum numbering, so VrControl is zero and
 * NoVrControl is one.
 */
namespace LanneVo.AvatarCreator
{
    public enum AvatarControlType
    {
        VrControl, // The avatar can be controll by the vr tracking system. 

        NoVrControl // The avatar will play only idle animation, and the avatar will not react with the vr tracking system.  
    }
}
