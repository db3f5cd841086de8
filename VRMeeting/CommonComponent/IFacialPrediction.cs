using UnityEngine;
using System.Collections.Generic;

namespace CommonComponent
{
  /// <summary>
  /// facial prediction
  /// </summary>
  public abstract class IFacialPrediction<T>
  {
    #region Member Variables
    /// <summary>
    /// is valid
    /// </summary>
    protected bool isValid;
    /// <summary>
    /// lastest lipsync facial
    /// </summary>
    protected Dictionary<T, float> latestFacial;
    #endregion

    #region Public Interfaces
    /// <summary>
    /// is valid
    /// </summary>
    public abstract bool IsValid();
    /// <summary>
    /// set facial
    /// </summary>
    /// <param name="facial">facial</param>
    public abstract void SetFacial(Dictionary<T, float> facial);
    /// <summary>
    /// get facial
    /// </summary>
    public abstract Dictionary<T, float> GetFacial();
    #endregion
  }
}
