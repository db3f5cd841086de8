/*
 * Builds the right-controller anchor values for an avatar by choosing a position and rotation
 * offset from the headset device and controller mode. It then adds a base pose that is the same in
 * every case and returns all four values in one LanneVo.AnchorValues struct. The class holds only
 * static readonly constants and keeps no state between calls.
 */
namespace VRMeeting
{
    using UnityEngine;

    /// <summary>
    /// Offsets and bases of anchors to cover the difference of positions and rotations between ViVeControllers and PhoneController.
    /// </summary>
    public static class VRMeetingAvatarControllerAnchorUtils
    {
        /// <summary>
        /// Offset pairs, one per device/mode combination; the base pair further down is applied to
        /// every result regardless of device.
        /// </summary>
        static readonly Vector3 RightControllerPositionOffsetFocus6Dof = new Vector3(0.0016f, 0.0062f, -0.0736f);
        static readonly Quaternion RightControllerRotationOffsetFocus6Dof = Quaternion.Euler(31.987f, 6.320f, 5.821f);
        static readonly Vector3 RightControllerPositionOffsetFocus3Dof = new Vector3(-0.02f, -0.0003663213f, 0);
        static readonly Quaternion RightControllerRotationOffsetFocus3Dof = Quaternion.Euler(-0.471f, -10.523f, -6.625f);
        static readonly Vector3 RightControllerPositionOffsetPhone = new Vector3(0.0199795f, 0.01948688f, -0.04320458f);
        static readonly Quaternion RightControllerRotationOffsetPhone = Quaternion.Euler(-19.025f, 0.269f, 111.946f);
        static readonly Vector3 RightControllerPositionBase = new Vector3(-0.1759f, 0.0559f, -0.0472f);
        static readonly Quaternion RightControllerRotationBase = Quaternion.Euler(-16.494f, -91.12801f, -18.648f);

        /// <summary>
        /// Focus picks the 6Dof or 3Dof pair by is6Dof and ignores isPhoneController; Hubble picks
        /// the phone pair when isPhoneController is true and otherwise reuses the Focus 3Dof pair,
        /// ignoring is6Dof. For example, Hubble with is6Dof true and isPhoneController false yields
        /// the Focus 3Dof offsets.
        /// </summary>
        public static LanneVo.AnchorValues GetAchorOffset(CommonComponent.VRHeadSetDevice headSetDevice, bool is6Dof, bool isPhoneController)
        {
            // The struct local has no initializer, so every branch must assign both offset fields;
            // leaving one out would stop it from being definitely assigned at the return.
            LanneVo.AnchorValues anchorVals;
            
            if (headSetDevice == CommonComponent.VRHeadSetDevice.Focus)
            {
                if(is6Dof)
                {
                    anchorVals.rightControllerPositionOffset = RightControllerPositionOffsetFocus6Dof;
                    anchorVals.rightControllerRotationOffset = RightControllerRotationOffsetFocus6Dof;
                }
                else
                {
                    anchorVals.rightControllerPositionOffset = RightControllerPositionOffsetFocus3Dof;
                    anchorVals.rightControllerRotationOffset = RightControllerRotationOffsetFocus3Dof;
                }
            }
            else if(headSetDevice == CommonComponent.VRHeadSetDevice.Hubble)
            {
                if (isPhoneController)
                {
                    anchorVals.rightControllerPositionOffset = RightControllerPositionOffsetPhone;
                    anchorVals.rightControllerRotationOffset = RightControllerRotationOffsetPhone;
                }
                else
                {
                    anchorVals.rightControllerPositionOffset = RightControllerPositionOffsetFocus3Dof;
                    anchorVals.rightControllerRotationOffset = RightControllerRotationOffsetFocus3Dof;
                }
            }
            else
            {
                // Any other device gets a neutral offset (zero shift, identity rotation), so only
                // the base pose applies.
                anchorVals.rightControllerPositionOffset = Vector3.zero;
                anchorVals.rightControllerRotationOffset = Quaternion.identity;
            }
            
            // Set after the branches so the base is identical for every device and mode.
            anchorVals.rightControllerPositionBase = RightControllerPositionBase;
            anchorVals.rightControllerRotationBase = RightControllerRotationBase;

            return anchorVals;
        }
    }
}
