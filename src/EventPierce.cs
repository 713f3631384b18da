/*
 * Forwards the EventSystem events that reach this object on to `next`, which defaults to the
 * parent, by re-dispatching each one with ExecuteEvents.ExecuteHierarchy. Start builds a map from
 * each EventTriggerType to its forwarding method, then registers entries on an EventTrigger. It
 * registers every mapped type when triggerTypes is empty, and otherwise only the listed types.
 * ReSet repeats that registration and relies on the map that Start filled.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class EventPierce:MonoBehaviour
    {
    public UnityEngine.EventSystems.EventTrigger trigger;

    public GameObject next;
    /// <summary>
    /// Filled only in Start, so ReSet before Start finds nothing here: with an empty triggerTypes
    /// it registers nothing, and with any listed type the lookup throws KeyNotFoundException.
    /// </summary>
    Dictionary<EventTriggerType, UnityEngine.Events.UnityAction<BaseEventData>> events = new Dictionary<EventTriggerType, UnityEngine.Events.UnityAction<BaseEventData>>();

	/// <summary>
	/// Empty means all seventeen mapped types are forwarded; a type listed twice gets two entries
	/// and is forwarded twice.
	/// </summary>
	public List<EventTriggerType> triggerTypes;

	public void OnBeginDrag(BaseEventData eventData)
	{
		// ExecuteHierarchy starts at `next` and walks up its parents to the first object that
		// implements the handler, so `next` itself need not handle the event.
		ExecuteEvents.ExecuteHierarchy(next,eventData, ExecuteEvents.beginDragHandler);
	}

	public void OnCancel(BaseEventData eventData)
	{
		ExecuteEvents.ExecuteHierarchy(next,eventData, ExecuteEvents.cancelHandler);
	}

	public void OnDeselect(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next, eventData, ExecuteEvents.deselectHandler);
	}

	public void OnDrag(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next, eventData,ExecuteEvents.dragHandler);
	}
	public void OnDrop(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next,eventData, ExecuteEvents.dropHandler);
	}

	public void OnEndDrag(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next, eventData,ExecuteEvents.endDragHandler);
	}

	public void OnInitializePotentialDrag(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next,eventData, ExecuteEvents.initializePotentialDrag);
	}

	public void OnMove(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next,eventData, ExecuteEvents.moveHandler);
	}

	public void OnPointerClick(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next,eventData, ExecuteEvents.pointerClickHandler);
	}

	public void OnPointerDown(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next,eventData, ExecuteEvents.pointerDownHandler);
	}

	public void OnPointerEnter(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next,eventData, ExecuteEvents.pointerEnterHandler);
	}

	public void OnPointerExit(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next,eventData, ExecuteEvents.pointerExitHandler);
	}

	public void OnPointerUp(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next,eventData, ExecuteEvents.pointerUpHandler);
	}

	public void OnScroll(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next, eventData,ExecuteEvents.scrollHandler);
	}

	public void OnSelect(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next, eventData,ExecuteEvents.selectHandler);
	}

	public void OnSubmit(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next, eventData,ExecuteEvents.submitHandler);
	}

	public void OnUpdateSelected(BaseEventData eventData) 
	{
		ExecuteEvents.ExecuteHierarchy (next, eventData,ExecuteEvents.updateSelectedHandler);
	}


    // Use this for initialization
    public void Start()
    {
        // Defaults to the parent, so an unset `next` needs this object to have a parent transform.
        if (next == null)
        {
            next = transform.parent.gameObject;
        }
        if (trigger == null)
        {
            trigger = GameUtils.GetComponentEnsured<EventTrigger>(gameObject);
        }
                // Dictionary.Add throws on a key that is already present, so this block must run
                // only once per instance.
                events.Add(EventTriggerType.BeginDrag, OnBeginDrag);
		events.Add(EventTriggerType.Cancel,OnCancel);
		events.Add(EventTriggerType.Deselect,OnDeselect);
		events.Add(EventTriggerType.Drag,OnDrag);
		events.Add(EventTriggerType.Drop,OnDrop);
		events.Add(EventTriggerType.EndDrag,OnEndDrag);
		events.Add(EventTriggerType.InitializePotentialDrag,OnInitializePotentialDrag);
		events.Add(EventTriggerType.Move,OnMove);
		events.Add(EventTriggerType.PointerClick,OnPointerClick);
		events.Add(EventTriggerType.PointerDown,OnPointerDown);
		events.Add(EventTriggerType.PointerEnter,OnPointerEnter);
		events.Add(EventTriggerType.PointerExit,OnPointerExit);
		events.Add(EventTriggerType.PointerUp,OnPointerUp);
		events.Add(EventTriggerType.Scroll,OnScroll);
		events.Add(EventTriggerType.Select,OnSelect);
		events.Add(EventTriggerType.Submit,OnSubmit);
		events.Add(EventTriggerType.UpdateSelected,OnUpdateSelected);

        if (triggerTypes.Count==0)
        {
			foreach (var key in events)
			{
				AddEvent(key.Key,key.Value);
			}

			
        }
        else
        {
			for (int i=0; i<triggerTypes.Count; ++i)
            {

                // A listed type with no map entry throws here, and the types after it in the list
                // are not registered.
                AddEvent(triggerTypes[i], events[triggerTypes[i]]);

            }
        }
        
    }

	/// <summary>
	/// Appends entries without removing those already on the trigger, so after Start each call adds
	/// one more forwarding per type and the event is dispatched again each time.
	/// </summary>
	public void ReSet()
	{

		if (triggerTypes.Count==0)
		{
			foreach (var key in events)
			{
				AddEvent(key.Key,key.Value);
			}


		}
		else
		{
			for (int i=0; i<triggerTypes.Count; ++i)
			{

				AddEvent(triggerTypes[i], events[triggerTypes[i]]);

			}
		}

	}

    void AddEvent(EventTriggerType mType, UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = mType;
        entry.callback.AddListener(action);
        // Each call creates its own Entry, so repeated calls for one type give separate entries
        // that all fire.
        trigger.triggers.Add(entry);
    }

}
