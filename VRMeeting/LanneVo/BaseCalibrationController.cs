/*
 * A plain abstract class rather than a component; BoneAdjustedCalibrationController's Calibrate
 * reads AvatarController, so it must be assigned before Calibrate.
 */
namespace LanneVo
{
    /// <summary>Fits an avatar to the user's height (and arm length) once, when the avatar is set up.</summary>
    public abstract class BaseCalibrationController
    {
        public LanneVoController AvatarController { get; set; }
        public abstract void Calibrate(float targetHeight, float targetArmLength);
    }
}
