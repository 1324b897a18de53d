/*
 * Lets the user pick one avatar attribute from the child SelectButtons: skin tone, face shape, eye
 * colour or eye shape, as set by CurrentType. Start collects the buttons, numbers them, and Init
 * marks the choice saved in PlayerPrefs. A click flows from SelectButton to SelectButton(index) to
 * SetType, which stores the value in AppData and PlayerPrefs and reveals the confirm button.
 * OnConfirmPressed plays the outro animations and opens the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectorController : MonoBehaviour
{
    /// <summary>
    /// Each value has its own PlayerPrefs key; GetSavedType reads it and SetType writes it.
    /// </summary>
    public enum Type
    {
        SkinTone,
        FaceShape,
        EyeColor,
        EyeShape,
    }

    [SerializeField]
    private UITransitionAnimation _uiTransitionAnimation;

    public Type CurrentType;

    public bool _changeFaceShape;
    public Image _faceShapeImage;

    //track whether a button is  selected
    bool Done = false;

    public bool UseConfirmButton;
    public GameObject ConfirmButton;
    private bool confirmUsed = false;

    //track all buttons
    public List<SelectButton> _buttonList = new List<SelectButton>();


    [SerializeField]
    private string sceneToOpen = string.Empty;

    ////controls whether the UI changes screen upon correct selection
    public bool ChangeScreenOnSelect = true;


    /// <summary>
    /// Indexed by button number, so it needs one sprite per face shape option whenever
    /// _changeFaceShape is on.
    /// </summary>
    public List<Sprite> _faceShapeImageList = new List<Sprite>();

    void Start ()
    {
        if (ConfirmButton != null)
        {
            ConfirmButton.SetActive (false);

        }

        //get all the select buttons
        SelectButton[] _buttons = gameObject.GetComponentsInChildren<SelectButton>();
        for (int i = 0; i < _buttons.Length; i++)
        {
            _buttonList.Add(_buttons[i]);
            // For example, three child buttons get indices 0, 1 and 2, and those are the numbers
            // saved to PlayerPrefs.
            _buttonList[i]._index = i;
        }
        Init();
    }

    IEnumerator 
    DelayToShowConfirmButton ()
    {
        // The confirm button appears 1.5 s after the screen opens even without a click, because a
        // saved choice is already marked.
        yield return new WaitForSeconds (1.5f);
        ShowButtonConfirm();
    }

    ////mark the saved choice as selected
    void Init()
    {
        if (CurrentType == Type.SkinTone)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so on a first visit the first button
            // is marked.
            _buttonList[GetSavedType()].SetSelectedState();
            if (ConfirmButton != null)
            {
                StartCoroutine(DelayToShowConfirmButton());
            }

            FaceAnalizer._namedFaceColor = null;
        }

        else if (CurrentType == Type.EyeColor)
        {
            _buttonList[GetSavedType()].SetSelectedState();
            if (ConfirmButton != null)
            {
                StartCoroutine(DelayToShowConfirmButton());
            }
            FaceAnalizer._namedEyeColor = null;
        }

        else if (CurrentType == Type.EyeShape)
        {
            _buttonList[GetSavedType()].SetSelectedState();
            if (ConfirmButton != null)
            {
                StartCoroutine(DelayToShowConfirmButton());
            }
        }
        
        else if (CurrentType == Type.FaceShape)
        {
            _buttonList[GetSavedType()].SetSelectedState();
            if (_changeFaceShape)
            {
                _faceShapeImage.sprite = _faceShapeImageList[GetSavedType()];
            }
            if (ConfirmButton != null)
            {
                StartCoroutine(DelayToShowConfirmButton());
            }
        }

        else
        {
            _buttonList[GetSavedType()].SetSelectedState();
        }
    }

    public int
    GetSavedType ()
    {
        // Stays -1 only if CurrentType holds a value outside the four cases.
        int selected = -1;

        switch (CurrentType)
        {
            case Type.SkinTone:
                selected = PlayerPrefs.GetInt ("skin_tone");
                break;
            case Type.FaceShape:
                selected = PlayerPrefs.GetInt ("face_shape");
                break;
            case Type.EyeColor:
                selected = PlayerPrefs.GetInt ("eye_color");
                break;
            case Type.EyeShape:
                selected = PlayerPrefs.GetInt ("eye_shape");
                break;
        }

        return selected;
    }

    ////make a button selected and mark every other button as unselected
    public void SelectButton(int index)
    {
        Done = true;
        for (int i = 0; i < _buttonList.Count; i++)
        {
            // Matches on each button's _index rather than list position; only the match runs
            // SetType, and every other button is unselected.
            if (_buttonList[i]._index != index)
            {
                _buttonList[i].SetUnselectedState();
            }
            else
            {
                SetType(i);
                _buttonList[i].SetSelectedState();
            }
           

        }
    }

    public void
    OnConfirmPressed ()
    {
        //play confirm button outro animation
        ConfirmButton.GetComponent<UITransitionAnimation>().PlayOutroAnimation (null);
        //play current screen outro animation
        
        _uiTransitionAnimation.PlayOutroAnimation (null);

        // An edit flow returns to the ConfirmDetails scene and clears the flag, so later confirms
        // follow sceneToOpen again.
        if (ConfirmController.EditActive)
        {
            ConfirmController.EditActive = false;
            AppNavigation.Instance.OpenScene ("ConfirmDetails", 1);
        }
        else
        {
            AppNavigation.Instance.OpenScene (sceneToOpen, 1);
        }

        // Clearing the listeners after navigating stops the handler added by ShowButtonConfirm
        // from firing a second time.
        ConfirmButton.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    ////save the selected avatar attribute to player prefs and show the confirm button
    void SetType(int typeID)
    {
        switch (CurrentType)
        {
            case Type.SkinTone:
                AppData.SkinTone = typeID;
                PlayerPrefs.SetInt ("skin_tone", typeID);
                break;
            case Type.FaceShape:
                if (_changeFaceShape)
                {
                    _faceShapeImage.sprite = _faceShapeImageList[typeID];
                }
                AppData.FaceShape = typeID;
                PlayerPrefs.SetInt ("face_shape", typeID);
                break;
            case Type.EyeColor:
                AppData.EyeColor = typeID;
                PlayerPrefs.SetInt ("eye_color", typeID);
                break;
            case Type.EyeShape:
                AppData.EyeShape = typeID;
                PlayerPrefs.SetInt ("eye_shape", typeID);
                break;
        }

        // ShowButtonConfirm only acts while the button is inactive, so repeated picks add no extra
        // click listeners.
        ShowButtonConfirm();
       
        // Writes the choice to storage on every pick.
        PlayerPrefs.Save ();
    }

    public void
    ShowButtonConfirm ()
    {
        if (ConfirmButton != null && !ConfirmButton.activeSelf)
        {
            ConfirmButton.SetActive (true);
            ConfirmButton.GetComponent<UITransitionAnimation> ().PlayIntroAnimation (true);
            ConfirmButton.GetComponent<Button> ().onClick.AddListener (OnConfirmPressed);
        }
    }
}
