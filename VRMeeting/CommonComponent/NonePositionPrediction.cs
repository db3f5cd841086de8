/*
 * Passes positions through with no prediction: SetPosition records the value and marks the
 * predictor valid, and both getters return that last value with no interpolation.
 */
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// none position prediction
  /// </summary>
  public class NonePositionPrediction : IPositionPrediction
  {
    #region Constructors
    /// <summary>
    /// constructor
    /// </summary>
    public NonePositionPrediction()
    {
      // Until the first SetPosition, IsValid is false and both getters return Vector3.zero, the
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
    /// set position
    /// </summary>
    /// <param name="position">position</param>
    public override void SetPosition(Vector3 position)
    {
      isValid = true;
      latestPosition = position;
    }
    /// <summary>
    /// get position
    /// </summary>
    public override Vector3 GetPosition()
    {
      return latestPosition;
    }
    /// <summary>
    /// get source position
    /// </summary>
    public override Vector3 GetSourcePosition()
    {
      // Gives the same value as GetPosition, because this class never computes a predicted
      // position apart from the received one.
      return latestPosition;
    }
    #endregion // Base Interface Implementations
  }
}
