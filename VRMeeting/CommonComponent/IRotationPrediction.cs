using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// rotation prediction
  /// </summary>
  public abstract class IRotationPrediction
  {
    #region Member Variables
    /// <summary>
    /// is valid
    /// </summary>
    protected bool isValid;
    /// <summary>
    /// lastest rotation
    /// </summary>
    protected Quaternion latestRotation;
    #endregion // Member Variables

    #region Public Interfaces
    /// <summary>
    /// is valid
    /// </summary>
    public abstract bool IsValid();
    /// <summary>
    /// set rotation
    /// </summary>
    /// <param name="rotation">rotation</param>
    public abstract void SetRotation(Quaternion rotation);
    /// <summary>
    /// get rotation
    /// </summary>
    public abstract Quaternion GetRotation();
    /// <summary>
    /// get source rotation
    /// </summary>
    public abstract Quaternion GetSourceRotation();
    #endregion // Public Interfaces
  }
}
