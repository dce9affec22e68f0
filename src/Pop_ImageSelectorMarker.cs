/*
 * Single-axis drag handle. isVertical chooses movement along Y, clamped to [0,height] with X
 * pinned to 0; otherwise it moves along X, clamped to [0,width] with Y pinned to 0. It stores the
 * clamped position and its normalized value and then fires the move callback. InitFromController
 * computes no positions, so both values stay at their defaults until the first drag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Pop_ImageSelectorMarker : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private float width;
    [SerializeField] private float height;
    [SerializeField] private bool isVertical;

    public float posInParent;
    public float normalizedPos;

    private float startX;
    private float startY;

    private Action<Pop_ImageSelectorMarker> action;
    private Action startMoveAction;
    private Action endMoveAction;
    
    public void InitFromController(Action<Pop_ImageSelectorMarker> _action, Action _startMoveAction ,Action _endMoveAction)
    {
        action = _action;
        startMoveAction = _startMoveAction;
        endMoveAction = _endMoveAction;
    }
    
    RectTransform m_DraggingPlane;

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");
        m_DraggingPlane = transform as RectTransform;
        // The move callback fires before startMoveAction here too.
        SetDragPosition(eventData);

        if (startMoveAction != null)
        {
            startMoveAction();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("OnEndDrag");
        if (endMoveAction != null)
        {
            endMoveAction();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("OnDrag");
        SetDragPosition(eventData);
    }

    private void SetDragPosition(PointerEventData eventData)
    {
        var rt = GetComponent<RectTransform>();
        
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }
        
            var parentR = GetComponentInParent<RectTransform>();

        // With height 200, a drag to y=250 is clamped to 200, giving normalizedPos 1.
        if (isVertical)
        {
            Vector3 p = rt.localPosition;
            p.x = 0;
            if (p.y < 0)
                p.y = 0;
            if (p.y > height)
                p.y = height;

            rt.localPosition = p;

            posInParent = rt.localPosition.y;

            normalizedPos = 1 / height * posInParent;
        }
        else
        {
            Vector3 p = rt.localPosition;
            p.y = 0;
            if (p.x < 0)
                p.x = 0;
            if (p.x > width)
                p.x = width;

            rt.localPosition = p;

            posInParent = rt.localPosition.x;

            normalizedPos = 1 / width * posInParent;
        }

        if (action != null)
        {
            action(this);
        }
    }
}
