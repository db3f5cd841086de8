/*
 * Smooths incoming positions. SetPosition stores the newest target, and each GetPosition call
 * moves an internal current position 20% of the remaining distance toward that target.
 * GetSourcePosition returns the raw target.
 */
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// simple position prediction
  /// </summary>
  public class SimplePositionPrediction : IPositionPrediction
  {
    #region Member Variables
    /// <summary>
    /// lerp ratio
    /// </summary>
    private const float k_lerpRatio = 0.2f;
    /// <summary>
    /// current position
    /// </summary>
    Vector3 curPosition;
    #endregion // Member Variables

    #region Constructors
    /// <summary>
    /// constructor
    /// </summary>
    public SimplePositionPrediction()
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
    /// set position
    /// </summary>
    /// <param name="position">position</param>
    public override void SetPosition(Vector3 position)
    {
      // The first sample seeds the current position, so the output starts at the real value
      // instead of sliding in from zero.
      if (!isValid)
      {
        curPosition = position;
      }
      isValid = true;
      latestPosition = position;
    }
    /// <summary>
    /// get position
    /// </summary>
    public override Vector3 GetPosition()
    {
      // Each call advances the state, so the speed of the smoothing depends on how often this is
      // called. For example, moving from 0 toward 10, successive calls give 2, 3.6 and then 4.88.
      curPosition = Vector3.Lerp(curPosition, latestPosition, k_lerpRatio);
      return curPosition;
    }
    /// <summary>
    /// get source position
    /// </summary>
    public override Vector3 GetSourcePosition()
    {
      return latestPosition;
    }
    #endregion // Base Interface Implementations
  }
}
