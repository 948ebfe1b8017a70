/*
 * Shows two overlay objects while a video plays and the mouse moves, and hides them after
 * inactivityHideTime seconds without mouse movement. While the video is paused, they stay shown.
 * Leaving this object's area hides them at once. Separately, the system cursor is hidden 4 s after
 * the last mouse-axis movement, and each movement cancels and reschedules that hide.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverRawImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Configuración")]
    [Tooltip("Objeto que aparecerá al pasar el cursor")]
    public GameObject objectToShow;
    [Tooltip("Tiempo de retraso antes de mostrar (segundos)")]
    public float showDelay = 0.3f;
    [Tooltip("Tiempo de inactividad para ocultar (segundos)")]
    public float inactivityHideTime = 2f;
    
    public Vector3 hoverOffset = new Vector3(0, 0, 0);

    public GameObject objectToShow2;

    public VideoController videoController;


    private bool isHovering = false;
    private float hoverTimer = 0f;
    private float mouseHoverTime = 0f;
    private float inactivityTimer = 0f;
    private Vector3 lastMousePosition;

    void Start()
    {
        lastMousePosition = Input.mousePosition;
    }
    
    void Update()
    {
        
        if(videoController.GetVideoPlayer().isPlaying)
        {


            // Compares the position with the previous frame's, so any movement resets the timer.
            // With the default 2 s, about 120 still frames at 60 fps trigger the hide.
            if (Input.mousePosition != lastMousePosition)
            {
                lastMousePosition = Input.mousePosition;
                inactivityTimer = 0f;
                ShowObject();
            }
            else
            {
                inactivityTimer += Time.deltaTime;
                if (objectToShow.activeSelf && inactivityTimer >= inactivityHideTime)
                {
                    HideObject();
                }
            }

        }
        else
        {
            
            ShowObject();
        }
        CheckMouseInactivity();
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovering = true;
        hoverTimer = 0f;
        inactivityTimer = 0f;

    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        isHovering = false;
        inactivityTimer = 0f;
        HideObject();
    }

    public void ShowObject()
    {
        if (objectToShow != null)
        {
            objectToShow.SetActive(true);
            objectToShow2.SetActive(true);
        }
    }

    public void HideObject()
    {
        // Hiding acts only while objectToShow is active, so repeated calls do nothing.
        if (objectToShow != null && objectToShow.activeSelf)
        {
            objectToShow.SetActive(false);
            objectToShow2.SetActive(false);
        }
    }

    private void CheckMouseInactivity()
    {
        // Detecta cualquier movimiento del mouse
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            // Reinicia el contador de inactividad
            Cursor.visible = true;
            // CancelInvoke followed by Invoke restarts the 4 s countdown instead of stacking
            // several hides.
            CancelInvoke("HideCursor");
            Invoke("HideCursor", 4f);

        }
    }

    private void HideCursor()
    {
        Cursor.visible = false;
    }
}
