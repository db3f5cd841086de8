/*
 * Each UpdateController call refreshes LipWeightings from the device only when both callbacks are
 * set and the tracker reports available. Otherwise the previous weights are reapplied to the head
 * mesh every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using ViveSR.anipal.Lip;

namespace LanneVo
{
    /// <summary>Lip tracking: while the tracker is available, its weights (0..1) drive the head blend shapes named like the lip shapes.</summary>
    public class SRanipalLipSyncV2Controller : BaseLipSyncController
    {
        public CheckLipTrackingAvailableCallback IsLipTrackingAvailableCallback { get; set; }
        public GetLipTrackingDataCallback<Dictionary<LipShape_v2, float>> GetDataFromDeviceCallback { get; set; }
        public Dictionary<LipShape_v2, float> LipWeightings { get; set; } = new Dictionary<LipShape_v2, float>();

        public override void Initialize()
        {
        }

        public override void UpdateController()
        {
            if (IsLipTrackingAvailableCallback != null && IsLipTrackingAvailableCallback() && GetDataFromDeviceCallback != null)
            {
                var weightings = LipWeightings;
                // The property is copied through a local because it can't be passed by ref. The
                // dictionary the callback leaves, possibly a new one, is stored back.
                GetDataFromDeviceCallback(ref weightings);
                LipWeightings = weightings;
            }
            BlendShapeWeights.Apply(AvatarController.HeadSkinnedMesh, LipWeightings);
        }

        public override void Deinitialize()
        {
        }
    }
}
