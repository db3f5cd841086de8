using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// position prediction
  /// </summary>
  public abstract class IPositionPrediction
  {
    #region Member Variables
    /// <summary>
    /// is valid
    /// </summary>
    protected bool isValid;
    /// <summary>
    /// lastest position
    /// </summary>
    protected Vector3 latestPosition;
    #endregion // Member Variables

    #region Public Interfaces
    /// <summary>
    /// is valid
    /// </summary>
    public abstract bool IsValid();
    /// <summary>
    /// set position
    /// </summary>
    /// <param name="position">position</param>
    public abstract void SetPosition(Vector3 position);
    /// <summary>
    /// get position
    /// </summary>
    public abstract Vector3 GetPosition();
    /// <summary>
    /// get source position
    /// </summary>
    public abstract Vector3 GetSourcePosition();
    #endregion // Public Interfaces
  }
}
