/*
 * Represents one option button inside a selector. A click reports this button's _index to the
 * nearest SelectorController in its parents. That controller then calls SetSelectedState or
 * SetUnselectedState, which show or hide the check mark object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectButton : MonoBehaviour {
    /// <summary>
    /// SelectorController.Start overwrites this with the button's position among its children, so
    /// any value set in the inspector is replaced.
    /// </summary>
    public int _index;
    public GameObject checkGameObject;

    void Awake()
    {
        // The check starts hidden; the selector's Init later marks the saved choice.
        checkGameObject.SetActive(false);
      
    }
    
    void Start ()
    {
        var btn = GetComponent<Button>();
        btn.onClick.AddListener (delegate {OnPointerClickEventTrigger(); });
    }
    
    void InitEventTriggers ()
    {
        var ev = gameObject.AddComponent<EventTrigger> ();
        var entry = new EventTrigger.Entry ();

        entry.eventID = EventTriggerType.Select;
        entry.callback.AddListener ((eventData) => { OnSelectEventTrigger (); });
        ev.triggers.Add (entry);

        entry = new EventTrigger.Entry ();
        entry.eventID = EventTriggerType.Deselect;
        entry.callback.AddListener ((eventData) => { OnUnselectEventTrigger (); });
        ev.triggers.Add (entry);

        entry = new EventTrigger.Entry ();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener ((eventData) => { OnPointerDownEventTrigger (); });
        ev.triggers.Add (entry);
        
        entry = new EventTrigger.Entry ();
        entry.eventID = EventTriggerType.Submit;
        entry.callback.AddListener ((eventData) => { OnSubmitDownEventTrigger (); });
        ev.triggers.Add (entry);

        entry = new EventTrigger.Entry ();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener ((eventData) => { OnPointerClickEventTrigger (); });
        ev.triggers.Add (entry);
    }

    void
    OnSelectEventTrigger ()
    {
    }

    void
    OnUnselectEventTrigger ()
    {
    }

    void
    OnPointerDownEventTrigger ()
    {
    }

    void
    OnSubmitDownEventTrigger ()
    {
    }

    void
    OnPointerClickEventTrigger ()
    {
        ButtonPressed();
    }

    public void ButtonPressed()
    {
        // GetComponentInParent also checks this object itself; with no SelectorController found it
        // returns null and this call fails.
        gameObject.GetComponentInParent<SelectorController>().SelectButton(_index);
    }

    ////set properties to make button stand out when it's selected
    public void SetSelectedState()
    {
        checkGameObject.SetActive(true);
    }


    ////reset properties back to default state
    public void SetUnselectedState()
    {
        checkGameObject.SetActive(false);
    }
}
