/*
 * Keeps the last face data received for one remote player. Gaze directions go through one position
 * prediction per eye, while eye and lip shape weights are stored as whole dictionaries. Each Set
 * method feeds or replaces data and each Get method reads it back. Callers check the matching
 * Is...Valid method first: the gaze getters return the prediction's output and the weight getters
 * can return null before any data arrives.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using ViveSR.anipal.Eye;
using ViveSR.anipal.Lip;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Another player's face as received: eye gaze directions glided towards, eye and lip weights as last sent (valid
    /// once some came).
    /// </summary>
    public class VRMeetingMultiplayerFacialPredictor
    {
        private readonly IPositionPrediction leftEyeGaze = new SimplePositionPrediction();
        private readonly IPositionPrediction rightEyeGaze = new SimplePositionPrediction();
        /// <summary>
        /// SetEyeFacial and SetLipFacial keep the caller's dictionary reference, not a copy. Later
        /// edits to that dictionary by its owner show up in what GetEyeFacial and GetLipFacial
        /// return.
        /// </summary>
        private Dictionary<EyeShape_v2, float> eyeFacial;
        private Dictionary<LipShape_v2, float> lipFacial;

        public bool IsLeftEyeGazeDirectionValid() { return leftEyeGaze.IsValid(); }
        public bool IsRightEyeGazeDirectionValid() { return rightEyeGaze.IsValid(); }
        /// <summary>
        /// An empty dictionary counts as invalid, the same as null, so a set of zero weights reads
        /// as no lip or eye data.
        /// </summary>
        public bool IsEyeFacialValid() { return eyeFacial != null && eyeFacial.Count > 0; }
        public bool IsLipFacialValid() { return lipFacial != null && lipFacial.Count > 0; }
        public Vector3 GetLeftEyeGazeDirection() { return leftEyeGaze.GetPosition(); }
        public Vector3 GetRightEyeGazeDirection() { return rightEyeGaze.GetPosition(); }
        public Dictionary<EyeShape_v2, float> GetEyeFacial() { return eyeFacial; }
        public Dictionary<LipShape_v2, float> GetLipFacial() { return lipFacial; }
        public void SetLeftEyeGazeDirection(Vector3 direction) { leftEyeGaze.SetPosition(direction); }
        public void SetRightEyeGazeDirection(Vector3 direction) { rightEyeGaze.SetPosition(direction); }
        public void SetEyeFacial(Dictionary<EyeShape_v2, float> weightings) { eyeFacial = weightings; }
        public void SetLipFacial(Dictionary<LipShape_v2, float> weightings) { lipFacial = weightings; }
    }
}
