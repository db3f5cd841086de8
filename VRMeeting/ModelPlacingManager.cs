/*
 * Keeps at most one placing menu per hand. A menu is created from the prefab on each begin event
 * and destroyed on the matching end event. Event subscriptions follow the component's enabled
 * state.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.ModelPlacing;

/// <summary>
/// Places a model the user opens from the file browser: on BeginPlaceModelEvent a placing menu (its pointer and the
/// loading board) follows the hand that pressed open, until the model is placed (EndPlaceModelEvent); opening
/// another model with the same hand replaces it.
/// </summary>
public class ModelPlacingManager : MonoBehaviour
{
    /// <summary>
    /// The prefab's root must carry a ModelPlacingMenuController, since OnBeginPlaceModel reads it
    /// with GetComponent.
    /// </summary>
    [SerializeField]
    private GameObject modelPlacingMenuPrefab = null;

    private readonly Dictionary<Hand, ModelPlacingMenuController> menus = new Dictionary<Hand, ModelPlacingMenuController>();

    private void OnEnable()
    {
        EventBus.StartListeningEvent<BeginPlaceModelEvent>(OnBeginPlaceModel);
        EventBus.StartListeningEvent<EndPlaceModelEvent>(OnEndPlaceModel);
    }

    private void OnDisable()
    {
        EventBus.StopListeningEvent<BeginPlaceModelEvent>(OnBeginPlaceModel);
        EventBus.StopListeningEvent<EndPlaceModelEvent>(OnEndPlaceModel);
    }

    private void OnBeginPlaceModel(BeginPlaceModelEvent theEvent)
    {
        ModelPlacingMenuController menu;
        // A menu still open for this hand is force-closed first, so its place command is unbound
        // before the new menu binds one to the same hand.
        if (menus.TryGetValue(theEvent.handId, out menu))
        {
            menu.ForceClose();
            Close(theEvent.handId);
        }
        menu = Instantiate(modelPlacingMenuPrefab).GetComponent<ModelPlacingMenuController>();
        menus[theEvent.handId] = menu;
        menu.Show(theEvent.handId, theEvent.fileData);
    }

    private void OnEndPlaceModel(EndPlaceModelEvent theEvent)
    {
        Close(theEvent.handId);
    }

    /// <summary>
    /// Closing a hand with no menu does nothing, so a repeated end event raises no second disabled
    /// event.
    /// </summary>
    private void Close(Hand hand)
    {
        ModelPlacingMenuController menu;
        if (menus.TryGetValue(hand, out menu))
        {
            menus.Remove(hand);
            Destroy(menu.gameObject);
            // The hand's laser pointer, hidden while the placing pointer was shown, comes back.
            EventBus.TriggerEvent(new ModelPlacingMenuDisabledEvent(hand));
        }
    }
}
