/*
 * Handles one draggable corner of the crop rectangle. It keeps its local position clamped to
 * [0,width] by [0,height], stores that position divided by those sizes, and reports changes
 * through callbacks set in InitFromController. The controller answers each move by calling
 * SetFromX or SetFromY on neighbouring corners, which change position without firing callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Pop_ImageSelectorCorner : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private float width;
    [SerializeField] private float height;

    /// <summary>
    /// The normalized position is posInParent divided by width and height; for example, x=150 with
    /// width 300 gives 0.5. Both sizes must be non-zero.
    /// </summary>
    public Vector2 posInParent;
    public Vector2 normalizedPos;

    private float startX;
    private float startY;
    public int index;
    
    private Action<Pop_ImageSelectorCorner> action;
    private Action startMoveAction;
    private Action endMoveAction;
    
    /// <summary>
    /// Reads the current placement so normalizedPos is valid before any drag.
    /// </summary>
    public void InitFromController(int _index,Action<Pop_ImageSelectorCorner> _action, Action _startMoveAction ,Action _endMoveAction)
    {
        index = _index;
        action = _action;
        startMoveAction = _startMoveAction;
        endMoveAction = _endMoveAction;

        var rt = GetComponent<RectTransform>();
        posInParent = new Vector2(rt.localPosition.x, rt.localPosition.y);
        normalizedPos = new Vector2(1 / width * posInParent.x, 1/height*posInParent.y);
    }

    /// <summary>
    /// Copies only X from the other corner. No clamp is needed because that corner was already
    /// clamped.
    /// </summary>
    public void SetFromX(Pop_ImageSelectorCorner other)
    {
        var rt = GetComponent<RectTransform>();
        var p = rt.localPosition;
        p.x = other.posInParent.x;
        rt.localPosition = p;
        posInParent = p;
        
        normalizedPos = new Vector2(1 / width * posInParent.x, 1/height*posInParent.y);
    }
    
    public void SetFromY(Pop_ImageSelectorCorner other)
    {
        var rt = GetComponent<RectTransform>();
        var p = rt.localPosition;
        p.y = other.posInParent.y;
        rt.localPosition = p;
        posInParent = p;
        
        normalizedPos = new Vector2(1 / width * posInParent.x, 1/height*posInParent.y);
    }
    
    
    
    RectTransform m_DraggingPlane;

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");
        m_DraggingPlane = transform as RectTransform;
        // The move callback therefore fires before startMoveAction on the first drag event.
        SetDragPosition(eventData);

        if (startMoveAction != null)
        {
            startMoveAction();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (endMoveAction != null)
        {
            endMoveAction();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetDragPosition(eventData);
    }

    private void SetDragPosition(PointerEventData eventData)
    {
        var rt = GetComponent<RectTransform>();

        Vector3 globalMousePos;
        // Projects the pointer onto this rect's own plane. If projection fails, the position is
        // kept but still clamped.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }

        var parentR = GetComponentInParent<RectTransform>();

        var p = rt.localPosition;
        
        // With width 300, x=-20 becomes 0 and x=350 becomes 300.
        if (p.x < 0)
            p.x = 0;
        if (p.x > width)
            p.x = width;
        if (p.y < 0)
            p.y = 0;
        if (p.y > height)
            p.y = height;

        rt.localPosition = p;

        posInParent = new Vector2(rt.localPosition.x, rt.localPosition.y);

        normalizedPos = new Vector2(1 / width * posInParent.x, 1/height*posInParent.y);

        // Fires after both stored positions are updated, so the controller reads fresh values.
        if (action != null)
        {
            action(this);
        }
    }
}
