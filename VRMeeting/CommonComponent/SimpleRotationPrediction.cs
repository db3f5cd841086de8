/*
 * Smooths incoming rotations. SetRotation stores the newest target, and each GetRotation call
 * slerps an internal current rotation 20% of the remaining angle toward that target.
 * GetSourceRotation returns the raw target.
 */
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// simple rotation prediction
  /// </summary>
  public class SimpleRotationPrediction : IRotationPrediction
  {
    #region Member Variables
    /// <summary>
    /// lerp ratio
    /// </summary>
    private const float k_lerpRatio = 0.2f;
    /// <summary>
    /// current rotation
    /// </summary>
    Quaternion curRotation;
    #endregion // Member Variables

    #region Constructors
    /// <summary>
    /// constructor
    /// </summary>
    public SimpleRotationPrediction()
    {
      isValid = false;
    }
    #endregion // Constructors

    #region Base Interface Implementations
    /// <summary>
    /// is valid
    /// </summary>
    public override bool IsValid()
    {
      return isValid;
    }
    /// <summary>
    /// set rotation
    /// </summary>
    /// <param name="rotation">rotation</param>
    public override void SetRotation(Quaternion rotation)
    {
      // The first sample seeds the current rotation, so the output starts at the real orientation
      // instead of turning in from the default quaternion.
      if (!isValid)
      {
        curRotation = rotation;
      }
      isValid = true;
      latestRotation = rotation;
    }
    /// <summary>
    /// get rotation
    /// </summary>
    public override Quaternion GetRotation()
    {
      // Each call advances the state, so the turning speed depends on how often this is called.
      // For example, for a 90 degree target from 0, successive calls give 18, 32.4 and then 43.92
      // degrees.
      curRotation = Quaternion.Slerp(curRotation, latestRotation, k_lerpRatio);
      return curRotation;
    }
    /// <summary>
    /// get source rotation
    /// </summary>
    public override Quaternion GetSourceRotation()
    {
      return latestRotation;
    }
    #endregion // Base Interface Implementations
  }
}
