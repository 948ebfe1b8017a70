/*
 * Shows a second button's image while the pointer is over this object or over the button, while
 * the button is held, and for about 2 s after any of these ends. The button's enter, exit, down
 * and up events are wired at runtime through an EventTrigger added in Start, because this
 * component's own pointer handlers hear only events on its own GameObject. Update reads the flags
 * and the tiempoHover countdown every frame and has the final say on visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HoverController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Configuración")]
    public GameObject primeraImagen;
    public Button segundoBoton;
    
    private Image imagenBoton;
    private bool cursorEnPrimera = false;
    private bool cursorEnBoton = false;
    private bool botonPresionado = false;

    /// <summary>
    /// Starts at 2, so the button image is also shown for the first 2 s after the scene starts.
    /// </summary>
    private float tiempoHover = 2f;
    
    void Start()
    {
        if (segundoBoton != null)
        {
            imagenBoton = segundoBoton.GetComponent<Image>();
            imagenBoton.enabled = false;
            
            segundoBoton.onClick.AddListener(OnBotonClick);
            
            // The casts to PointerEventData hold because these four event types deliver pointer
            // data.
            EventTrigger trigger = segundoBoton.gameObject.AddComponent<EventTrigger>();
            
            EventTrigger.Entry entryEnter = new EventTrigger.Entry();
            entryEnter.eventID = EventTriggerType.PointerEnter;
            entryEnter.callback.AddListener((data) => { OnBotonEnter((PointerEventData)data); });
            trigger.triggers.Add(entryEnter);
            
            EventTrigger.Entry entryExit = new EventTrigger.Entry();
            entryExit.eventID = EventTriggerType.PointerExit;
            entryExit.callback.AddListener((data) => { OnBotonExit((PointerEventData)data); });
            trigger.triggers.Add(entryExit);
            
            EventTrigger.Entry entryDown = new EventTrigger.Entry();
            entryDown.eventID = EventTriggerType.PointerDown;
            entryDown.callback.AddListener((data) => { OnBotonDown((PointerEventData)data); });
            trigger.triggers.Add(entryDown);
            
            EventTrigger.Entry entryUp = new EventTrigger.Entry();
            entryUp.eventID = EventTriggerType.PointerUp;
            entryUp.callback.AddListener((data) => { OnBotonUp((PointerEventData)data); });
            trigger.triggers.Add(entryUp);
        }
    }
    
    void Update()
    {
        // The timer keeps running down while the image is shown, so each exit or release allows 2
        // s of visibility. The button stays shown while the cursor is on the image or the button,
        // or pressing it.
        if (tiempoHover > 0 || cursorEnPrimera || cursorEnBoton || botonPresionado)
        {
            imagenBoton.enabled = true;
            tiempoHover -= Time.deltaTime; 
        }
        else
        {
            imagenBoton.enabled = false;
        }
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering shows the image at once instead of waiting for the next Update.
        cursorEnPrimera = true;
        imagenBoton.enabled = true;
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        cursorEnPrimera = false;
        ActualizarEstadoBoton();
        tiempoHover = 2f;
    }
    
    private void OnBotonEnter(PointerEventData eventData)
    {
        cursorEnBoton = true;
        imagenBoton.enabled = true;
    }
    
    private void OnBotonExit(PointerEventData eventData)
    {
        cursorEnBoton = false;
        ActualizarEstadoBoton();
        tiempoHover = 2f;
    }
    
    private void OnBotonDown(PointerEventData eventData)
    {
        botonPresionado = true;
        imagenBoton.enabled = true;
    }
    
    private void OnBotonUp(PointerEventData eventData)
    {
        botonPresionado = false;
        ActualizarEstadoBoton();
        tiempoHover = 2f;
    }
    
    private void OnBotonClick()
    {
    }
    
    /// <summary>
    /// Hides the image only when no flag is set. The callers then reset tiempoHover to 2, so Update
    /// shows the image again on the next frame until the countdown runs out.
    /// </summary>
    private void ActualizarEstadoBoton()
    {
        // Solo ocultar si no hay ningún estado activo
        if (!cursorEnPrimera && !cursorEnBoton && !botonPresionado)
        {
            imagenBoton.enabled = false;
        }
        // Si alguna condición está activa, mantener visible
    }
    
    // Método público para verificar estado actual (útil para debugging)
    public bool IsCursorEnPrimera()
    {
        return cursorEnPrimera;
    }
}
