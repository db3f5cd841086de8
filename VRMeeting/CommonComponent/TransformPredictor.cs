/*
 * Pairs one position predictor with one rotation predictor. Each instance creates its own, and the
 * getter-only properties cannot be swapped.
 */
namespace CommonComponent
{
    /// <summary>
    /// Prediction of a synced transform: its position and its rotation, each smoothed toward the latest received value.
    /// </summary>
    public class TransformPredictor
    {
        public IPositionPrediction PositionPrediction { get; } = new SimplePositionPrediction();

        public IRotationPrediction RotationPrediction { get; } = new SimpleRotationPrediction();
    }
}
