using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// scale prediction
  /// </summary>
  public abstract class IScalePrediction
  {
    #region Member Variables
    /// <summary>
    /// is valid
    /// </summary>
    protected bool isValid;
    /// <summary>
    /// lastest scale
    /// </summary>
    protected Vector3 latestScale;
    #endregion // Member Variables

    #region Public Interfaces
    /// <summary>
    /// is valid
    /// </summary>
    public abstract bool IsValid();
    /// <summary>
    /// set scale
    /// </summary>
    /// <param name="scale">scale</param>
    public abstract void SetScale(Vector3 scale);
    /// <summary>
    /// get scale
    /// </summary>
    public abstract Vector3 GetScale();
    /// <summary>
    /// get source scale
    /// </summary>
    public abstract Vector3 GetSourceScale();
    #endregion // Public Interfaces
  }
}
