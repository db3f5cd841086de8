/*
 * Holds one TransformPredictor each for the head, the left hand and the right hand, creates all
 * three together in the constructor and exposes them through read-only properties.
 */
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// avatar predictor
  /// </summary>
  public class AvatarPredictor
  {
    #region Member Variables
    /// <summary>
    /// transform predictor for head
    /// </summary>
    protected TransformPredictor headPredictor;
    /// <summary>
    /// transform predictor for left hand
    /// </summary>
    protected TransformPredictor leftHandPredictor;
    /// <summary>
    /// transform predictor for right hand
    /// </summary>
    protected TransformPredictor rightHandPredictor;
    #endregion // Member Variables

    #region Constructors
    /// <summary>
    /// constructor
    /// </summary>
    public AvatarPredictor()
    {
      // All three are created up front, so the properties hand out ready-made predictors and
      // callers need not create them first, unless a subclass reassigns these protected fields.
      headPredictor = new TransformPredictor();
      leftHandPredictor = new TransformPredictor();
      rightHandPredictor = new TransformPredictor();
    }
    #endregion // Constructors

    #region Properties
    /// <summary>
    /// property of TransformPredictor of head
    /// </summary>
    public TransformPredictor HeadPredictor
    {
      // Returns the stored field directly, so every call hands back whatever the field currently
      // holds.
      get { return headPredictor; }
    }
    /// <summary>
    /// property of TransformPredictor of left hand
    /// </summary>
    public TransformPredictor LeftHandPredictor
    {
      get { return leftHandPredictor; }
    }
    /// <summary>
    /// property of TransformPredictor of right hand
    /// </summary>
    public TransformPredictor RightHandPredictor
    {
      get { return rightHandPredictor; }
    }
    #endregion // Properties
  }
}
