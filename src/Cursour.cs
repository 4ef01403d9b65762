/*
 * Moves a UI cursor rect by relative mouse motion and sends UI click and drag events to whatever
 * the EventSystem raycasts find under it. Initialize subscribes three InputSystem events and
 * Disable removes the same ones. LoadData must run before the first event, since every handler
 * reads the camera, sensitivity or cursor rect. All handlers reuse one PointerEventData and one
 * results list. The drag target picked on button down is driven by later moves and closed on
 * release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class Cursour
{
    /// <summary>
    /// Half-width of the square the cursor may travel, in anchored units; each axis is clamped to
    /// -512..512.
    /// </summary>
    private const int Size = 512;

    private float _sens;
    
    private RectTransform _cursor;
    private Camera _cam;
    /// <summary>
    /// Virtual position in anchored units. It starts at zero, not at the rect's current
    /// anchoredPosition.
    /// </summary>
    private Vector2 pos = Vector2.zero;
    private InputSystem _inputSystem;

    private PointerEventData _pointerEventData;
    private List<RaycastResult> _raycastResults = new List<RaycastResult>();
    
    /// <summary>
    /// Object chosen on button down. _dragging turns true only once the cursor has moved, so a
    /// press with no motion sends no drag events.
    /// </summary>
    private GameObject _draggedObject;
    private bool _dragging = false;

    [Inject]
    public Cursour(InputSystem inputSystem)
    {
        _inputSystem = inputSystem;
        // EventSystem.current is read once here, so the pointer data belongs to whichever
        // EventSystem was current at construction.
        _pointerEventData = new PointerEventData(EventSystem.current);
    }

    public void LoadData(RectTransform cursor, Camera cam, float sens)
    {
        _cam = cam;
        _sens = sens;
        _cursor = cursor;
    }

    public void Initialize()
    {
        _inputSystem.OnMouseDelta += MoveCursour;
        _inputSystem.OnMouseClickPC += UseCursor;

        _inputSystem.OnMouseLBMDownPC += DownCursor;
    }

    public void Disable()
    {
        _inputSystem.OnMouseDelta -= MoveCursour;
        _inputSystem.OnMouseClickPC -= UseCursor;

        _inputSystem.OnMouseLBMDownPC -= DownCursor;
    }

    private void UseCursor(bool isDown)
    {
        if (isDown)
        {
            // The raycast uses the cursor rect's screen point, not the system mouse position.
            _pointerEventData.position = RectTransformUtility.WorldToScreenPoint(_cam, _cursor.position);
            _raycastResults.Clear();
            EventSystem.current.RaycastAll(_pointerEventData, _raycastResults);
            
            Debug.Log(_raycastResults.Count);
            
            // RaycastAll returns hits sorted front to back, so the click goes only to the first
            // object that has a click handler.
            foreach (var result in _raycastResults)
            {
                 if (result.gameObject.GetComponent<IPointerClickHandler>() != null)
                {
                   ExecuteEvents.Execute(result.gameObject, _pointerEventData, ExecuteEvents.pointerClickHandler);
                   return;
                }
            }
        }
    }

    private void DownCursor(bool isDown)
    {
        if (isDown)
        {
            _pointerEventData.position = RectTransformUtility.WorldToScreenPoint(_cam, _cursor.position);
            _raycastResults.Clear();
            EventSystem.current.RaycastAll(_pointerEventData, _raycastResults);
            
            foreach (var result in _raycastResults)
            {
                if (result.gameObject.GetComponent<IBeginDragHandler>() != null)
                {
                    _draggedObject = result.gameObject;
                    // Begin-drag waits for the first move; see MoveCursour.
                    _dragging = false;
                    return;
                }
            }
        }
        else if (_draggedObject != null)
        {
            // End-drag is sent only if a drag had begun; a plain press and release just clears the
            // target.
            if (_dragging)
            {
                ExecuteEvents.Execute(_draggedObject, _pointerEventData, ExecuteEvents.endDragHandler);
                _dragging = false;
            }
            _draggedObject = null;
        }
    }

    private void MoveCursour(Vector2 delta)
    {
        // Example: with sens 2, pos.x 400 and delta.x 100, the result is 600, which is clamped to
        // 512.
        pos += delta * _sens;
        pos.x = Mathf.Clamp(pos.x, -Size, Size);
        pos.y = Mathf.Clamp(pos.y, -Size, Size);
        
        // Taken before the rect moves, in anchored units. At the clamp edge it shrinks to zero, so
        // drags stop moving there too.
        var posDelta = pos - _cursor.anchoredPosition;
        
        _cursor.anchoredPosition = pos;
        
        if (_draggedObject != null)
        {
            _pointerEventData.position = RectTransformUtility.WorldToScreenPoint(_cam, _cursor.position);
            _pointerEventData.delta = posDelta;
            
            if (!_dragging)
            {
                _dragging = true;
                ExecuteEvents.Execute(_draggedObject, _pointerEventData, ExecuteEvents.beginDragHandler);
            }
            
            ExecuteEvents.Execute(_draggedObject, _pointerEventData, ExecuteEvents.dragHandler);
        }
    }
}
