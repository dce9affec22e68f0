/*
 * An accordion-style button. Pressing it toggles innerGO, and opening first closes the inner
 * objects of every active UI_ButtonWithFoldout in the scene, so only this one is left open among
 * those found. The inner object starts hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------------------------------------------------
public class UI_ButtonWithFoldout: MonoBehaviour
{
    [SerializeField] Button button;
    [SerializeField] GameObject innerGO;

    //------------------------------------------------------------------------------------------------------------------------
    void Start()
    {
        innerGO.SetActive(false);

        UIHelper.AddButton(button, ButtonPressed, true);
    }

    //------------------------------------------------------------------------------------------------------------------------
    void ButtonPressed()
    {
        // activeInHierarchy is false while any parent is inactive, so in that case a press counts
        // as opening.
        if(innerGO.activeInHierarchy)
        {
            CloseFoldout();
        }
        else
        {
            // FindObjectsOfType returns only active objects, this one included. Closing this one
            // here does no harm, because OpenFoldout follows.
            UI_ButtonWithFoldout[] all = FindObjectsOfType<UI_ButtonWithFoldout>();
            foreach(UI_ButtonWithFoldout act in all)
            {
                act.CloseFoldout();
            }
            OpenFoldout();
        }        
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void CloseFoldout()
    {
        innerGO.SetActive(false);
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void OpenFoldout()
    {
        innerGO.SetActive(true);
    }
}
