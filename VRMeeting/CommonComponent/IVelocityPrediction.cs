using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// velocity prediction
  /// </summary>
  public abstract class IVelocityPrediction
  {
    #region Member Variables
    /// <summary>
    /// is valid
    /// </summary>
    protected bool isValid;
    /// <summary>
    /// lastest velocity
    /// </summary>
    protected Vector3 latestVelocity;
    #endregion // Member Variables

    #region Public Interfaces
    /// <summary>
    /// is valid
    /// </summary>
    public abstract bool IsValid();
    /// <summary>
    /// set velocity
    /// </summary>
    /// <param name="velocity">velocity</param>
    public abstract void SetVelocity(Vector3 velocity);
    /// <summary>
    /// get velocity
    /// </summary>
    public abstract Vector3 GetVelocity();
    #endregion // Public Interfaces
  }
}
