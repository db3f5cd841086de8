/*
 * Passes velocities through with no prediction: SetVelocity records the value and marks the
 * predictor valid, and GetVelocity returns that last value.
 */
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// none velocity prediction
  /// </summary>
  public class NoneVelocityPrediction : IVelocityPrediction
  {
    #region Constructors
    /// <summary>
    /// constructor
    /// </summary>
    public NoneVelocityPrediction()
    {
      // Until the first SetVelocity, IsValid is false and GetVelocity returns Vector3.zero, the
      // default of the unset field.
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
    /// set velocity
    /// </summary>
    /// <param name="velocity">velocity</param>
    public override void SetVelocity(Vector3 velocity)
    {
      isValid = true;
      latestVelocity = velocity;
    }
    /// <summary>
    /// get velocity
    /// </summary>
    public override Vector3 GetVelocity()
    {
      return latestVelocity;
    }
    #endregion // Base Interface Implementations
  }
}
