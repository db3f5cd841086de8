/*
 * Passes rotations through with no prediction: SetRotation records the value and marks the
 * predictor valid, and both getters return that last value unchanged.
 */
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// none rotation prediction
  /// </summary>
  public class NoneRotationPrediction : IRotationPrediction
  {
    #region Constructors
    /// <summary>
    /// constructor
    /// </summary>
    public NoneRotationPrediction()
    {
      // Until the first SetRotation, IsValid is false and the getters return the all-zero default
      // Quaternion, which is not Quaternion.identity and not a unit rotation.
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
      isValid = true;
      latestRotation = rotation;
    }
    /// <summary>
    /// get rotation
    /// </summary>
    public override Quaternion GetRotation()
    {
      return latestRotation;
    }
    /// <summary>
    /// get source rotation
    /// </summary>
    public override Quaternion GetSourceRotation()
    {
      // Gives the same value as GetRotation, because no smoothing happens here.
      return latestRotation;
    }
    #endregion // Base Interface Implementations
  }
}
