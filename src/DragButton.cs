/*
 * Lets a UI element be dragged within its parent rectangle while the grabbed point stays under the
 * pointer. OnBeginDrag stores the offset between the element's anchored position and the pointer,
 * and OnDrag applies it again on each move. During the drag, the CanvasGroup (added in Awake if
 * missing) makes the element translucent and lets raycasts pass through, so objects beneath can
 * receive pointer events. OnEndDrag restores both.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DragButton : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private RectTransform rectTransform;
    private Canvas canvas;
    private CanvasGroup canvasGroup;

    private Vector2 offset;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();

        if (canvasGroup == null)
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            rectTransform.parent as RectTransform,
            eventData.position,
            canvas.worldCamera,
            out localPoint);

        // Example: an element at anchored (100, 50) grabbed at local (120, 40) gets an offset of
        // (-20, 10), so moving the pointer to (220, 40) puts the element at (200, 50).
        offset = rectTransform.anchoredPosition - localPoint;

        canvasGroup.alpha = 0.6f;
        canvasGroup.blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(rectTransform == null) return;

        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            rectTransform.parent as RectTransform,
            eventData.position,
            canvas.worldCamera,
            out localPoint);

        // Mantener el offset para que el punto clicado quede bajo el cursor
        rectTransform.anchoredPosition = localPoint + offset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
    }
}
