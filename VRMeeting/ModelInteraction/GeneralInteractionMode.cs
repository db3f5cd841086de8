/*
 * Lists the kinds of manipulation a general model interaction performs, with None meaning none.
 */
namespace ModelInteraction
{
    /// <summary>
    /// What a general model interaction does with the model being handled: move, rotate or scale it.
    /// </summary>
    public enum GeneralInteractionMode
    {
        None,
        Move,
        Rotate,
        Scale
    }
}
