/*
 * Base behaviour for a UI screen that plays its transition animations on open and on exit and
 * blocks its buttons while they run. Open calls the overridable Init, disables buttonsList and
 * starts each intro. After IntroAnimationTime it re-enables the buttons, selects selectedButton,
 * and invokes OnOpenComplete and then OnIntroAnimationCompleted. Exit follows the same pattern
 * with OnExit, the outros, OnCloseComplete and OnOutroAnimationCompleted, but leaves the buttons
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.EventSystems;

public class ScreenUIBase : MonoBehaviour
{
    public string ScreenName = string.Empty;
    public float IntroAnimationTime = 2f;
    public float OutroAnimationTime = 2f;
    public Button selectedButton = null;

    public Action<ScreenUIBase> OnIntroAnimationCompleted;
    public Action<ScreenUIBase> OnOutroAnimationCompleted; 

    public List<UITransitionAnimation> transitionsList;
    public List<Button> buttonsList; 

    public void Open()
    {
        Init();
        // Completion is timed by IntroAnimationTime alone, not by the transitions themselves.
        StartCoroutine(StartIntroAnimations(IntroAnimationTime));
    }

    public virtual void Init()
    {
        
    }

    public void Exit()
    {
        OnExit();
        StartCoroutine(StartOutroAnimations(OutroAnimationTime));
    }

    public void DisableInputs()
    {
        for (int i = 0; i < buttonsList.Count; i++)
        {
            buttonsList[i].interactable = false;
        }
    }

    public void ActiveInputs()
    {
        for (int i = 0; i < buttonsList.Count; i++)
        {
            buttonsList[i].interactable = true;
        }
    }

    public void SetButtonSelected(Button _button)
    {
        // Nothing is selected while selectedButton is null; otherwise the button passed in becomes
        // selected in the first EventSystem that FindObjectOfType returns.
        if(selectedButton != null)
        FindObjectOfType<EventSystem>().SetSelectedGameObject(_button.gameObject);
    }

    private IEnumerator StartIntroAnimations(float waitTime)
    {
        DisableInputs();
        for (int i = 0; i < transitionsList.Count; i++)
        {
            transitionsList[i].PlayIntroAnimation(true);
        }

        yield return new WaitForSeconds(waitTime);
        ActiveInputs();
        SetButtonSelected(selectedButton);
        OnOpenComplete();

        if (OnIntroAnimationCompleted != null)
        {
            OnIntroAnimationCompleted(this);
        }
    }

    private IEnumerator StartOutroAnimations(float waitTime)
    {
        DisableInputs();
        for (int i = 0; i < transitionsList.Count; i++)
        {
            transitionsList[i].PlayOutroAnimation(null);
        }

        yield return new WaitForSeconds(waitTime);
        OnCloseComplete();

        if (OnOutroAnimationCompleted != null)
        {
            OnOutroAnimationCompleted(this);
        }
    }

    public virtual void OnOpenComplete()
    {

    }

    public virtual void OnCloseComplete()
    {

    }

    public virtual void OnExit()
    {

    }
}
