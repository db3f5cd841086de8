/*
 * Passes facial data through with no prediction: SetFacial stores the dictionary and marks the
 * predictor valid, and GetFacial returns that same dictionary unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CommonComponent
{
  /// <summary>
  /// none facial prediction
  /// </summary>
  public class NoneFacialPrediction<T> : IFacialPrediction<T>
  {
    #region Constructors
    /// <summary>
    /// constructor
    /// </summary>
    public NoneFacialPrediction()
    {
      // Starts invalid, and latestFacial stays null until the first SetFacial, so GetFacial
      // returns null before then.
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
    /// set facial
    /// </summary>
    /// <param name="facial">facial</param>
    public override void SetFacial(Dictionary<T, float> facial)
    {
      isValid = true;
      // Only the reference is stored, so later changes the caller makes to that dictionary show up
      // in GetFacial.
      latestFacial = facial;
    }
    /// <summary>
    /// get facial
    /// </summary>
    public override Dictionary<T, float> GetFacial()
    {
      return latestFacial;
    }
    #endregion // Base Interface Implementations
  }
}
