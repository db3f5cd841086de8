/*
 * Passes scales through with no prediction: SetScale records the value and marks the predictor
 * valid, and both getters return that last value unchanged.
 */
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// none scale prediction
  /// </summary>
  public class NoneScalePrediction : IScalePrediction
  {
    #region Constructors
    /// <summary>
    /// constructor
    /// </summary>
    public NoneScalePrediction()
    {
      // Until the first SetScale, IsValid is false and the getters return Vector3.zero, a scale
      // that would shrink an object to nothing.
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
    /// set scale
    /// </summary>
    /// <param name="scale">scale</param>
    public override void SetScale(Vector3 scale)
    {
      isValid = true;
      latestScale = scale;
    }
    /// <summary>
    /// get scale
    /// </summary>
    public override Vector3 GetScale()
    {
      return latestScale;
    }
    /// <summary>
    /// get source scale
    /// </summary>
    public override Vector3 GetSourceScale()
    {
      // Gives the same value as GetScale, because nothing is interpolated here.
      return latestScale;
    }
    #endregion // Base Interface Implementations
  }
}
