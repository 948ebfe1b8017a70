/*
 * Creates, shows, edits, filters and saves video segments as a horizontal row of clickable cards.
 * Segment data lives in segmentoRepository, and the card GameObjects are tracked by menuSegmentos,
 * so most operations change one and then rebuild or update the other. A new segment takes its
 * start from pointReproductor's current video time, and each card's button seeks the video back to
 * that start. Filtering and sorting destroy every card and build cards again for the chosen list
 * without changing the repository. Segments are loaded from JSON and saved to the file named by
 * jsonAsociado on a repeating timer, on return to the menu and on quit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Linq;
using Sources;
using Sources.Scripts;

public class CreadorDeSegmentos : MonoBehaviour
{
    //Datos relacionados a la interfaz
    public GameObject menuInicial;
    public GameObject menuCreacion;

    public MenuSegmentos menuSegmentos;
    /// <summary>
    /// Object tagged "MenuDeSegmento", found in Start; only its first child is used, as
    /// menuDesactivado.
    /// </summary>
    private GameObject targetMenu;
    /// <summary>
    /// Object tagged "Desplazador"; its local y gives the vertical position of every new card.
    /// </summary>
    private GameObject desplazador;
    /// <summary>
    /// Every card is instantiated under this transform, and the Canvas above it supplies the
    /// CanvasScaler used for card spacing.
    /// </summary>
    private Transform menuDesactivado; // Referencia al GameObject fuera de la cámara

    private List<Segmento> segmentosFiltrados;

    public PlayButton playButton;
    public PointReproductor pointReproductor;
    public ContadorDeVideo contadorDeVideo;
    

    private string autor;
    private string descripcion;
    private string correlatividad;
    private float tiempoInicio;
    private float tiempoFin;

    public float idUltimoJson;

    public JsonSaver jsonSaver = new JsonSaver();

    private SegmentoRepository segmentoRepository = new SegmentoRepository();
    private float posicionX;
    private float screenWidth = Screen.width;
    private float screenHeight = Screen.height;

    public Vector3 distanciaEntreSegmentos = Vector3.zero;
    /// <summary>
    /// Index in menuSegmentos' card list of the card that the next card is placed after. It goes up
    /// for each placed card except the first, is reset to 0 when cards are destroyed and never
    /// drops below 0.
    /// </summary>
    public int contadorDeSegmentos;
    /// <summary>
    /// Card count read at the start of each placement; a count of 0 selects the first-card
    /// position.
    /// </summary>
    public int lista;
    private List<GameObject> prefabsSegmentos;

    /// <summary>
    /// File name handed to jsonSaver.SaveToJson whenever segments are saved.
    /// </summary>
    private string jsonAsociado;

    public TMP_InputField inputField; // Referencia al TMP Input Field
    public TMP_InputField inputFieldCorrelatividad; // Referencia al TMP Input Field
    public TMP_InputField filtroDeBusqueda;

    //---Instancio prefab
    private GameObject segmentPrefab;
    private RectTransform rectTransform;

    /// <summary>
    /// True while a card's edit inputs are shown; the same value is passed to
    /// playButton.modoEdicionActivo.
    /// </summary>
    public bool intpuTextsDesplegados;



    private void Awake()
    {
        
    }
    // Start is called before the first frame update
    private void Start()
    {
        // The creation menu starts hidden, so the first call to ToggleMenu opens it.
        menuCreacion.SetActive(false);
        // Card prefab loaded from Resources under the name "Segmento". setearTextos writes into
        // this shared asset before each instantiation, so each new instance copies those texts.
        segmentPrefab = Resources.Load<GameObject>("Segmento");
        rectTransform = segmentPrefab.GetComponent<RectTransform>();

        targetMenu = GameObject.FindGameObjectWithTag("MenuDeSegmento");
        desplazador = GameObject.FindGameObjectWithTag("Desplazador");

        // Cards are parented to this first child, not to the tagged object itself.
        menuDesactivado = targetMenu.transform.GetChild(0);

        contadorDeSegmentos = 0;
        // Each edit of the search box rebuilds the card row through OnFiltroCambiado.
        filtroDeBusqueda.onValueChanged.AddListener(OnFiltroCambiado);

        Debug.Log(rectTransform.rect.width);

    }

    void Update()
    {
        // Enter confirms a new segment only while the creation menu is open; otherwise it is
        // ignored.
        if (Input.GetKeyDown(KeyCode.Return) && menuCreacion.activeSelf)
        {
            // The order matters: the segment must be in the repository before InstanciarSegmento
            // reads the last one.
            crearSegmento(jsonAsociado);
            InstanciarSegmento();

        }
    }

    public void crearSegmentoPorBoton()
    {
        crearSegmento(jsonAsociado);
        InstanciarSegmento();
    }
    public void crearMenuCreacionSegmento()
    {
        ToggleMenu();

    }
    private void ToggleMenu()
    {

        // Opening the menu pauses the video and puts playButton in creation mode. Closing it
        // resumes the video and leaves that mode, and the button image is refreshed in both cases.
        if (!menuCreacion.activeSelf)
        {
            menuCreacion.SetActive(true);
            playButton.pausarVideo();
            playButton.crearSegmentoTrue();
        }
        else
        {
            menuCreacion.SetActive(false);
            playButton.reproducirVideo();
            playButton.crearSegmentoFalse();
        }
        playButton.UpdateButtonImage();
    }



    public void crearSegmento(string jsonAsociado)
    {

        // Acceder al contenido del Input Field
        descripcion = inputField.text;
        correlatividad = inputFieldCorrelatividad.text;
        // Every segment created here gets the same fixed author text.
        autor = "Usuario";
        // The segment starts at the current video time. Its end is a placeholder of 1.0 until
        // finalizarSegmento sets the real end.
        tiempoInicio = pointReproductor.getVideoTime();
        tiempoFin = 1.0f;

        Segmento segmento = new Segmento(descripcion, autor, tiempoInicio, tiempoFin, correlatividad);
        segmentoRepository.saveSegmento(segmento);
        // Hide the menu and toggle playback, undoing the pause that ToggleMenu made when it opened
        // the menu.
        menuCreacion.SetActive(false);

        playButton.TogglePlayPause();
        playButton.crearSegmentoFalse();
    }

    public void InstanciarSegmento()
    {
        
        // Treats the last segment in the repository as the new one; Linq Last throws on an empty
        // list.
        Segmento ultimoSegmento = segmentoRepository.getSegmentos().ToArray().Last();

        // Configurar los textos
        setearTextos(segmentPrefab, ultimoSegmento);

        // Instanciar el prefab en el frustum
        instanciarUnSegmento(segmentPrefab, ultimoSegmento);
    }

    private void asignarSegmento(Segmento segmento)
    {
        // Clicking the card seeks the video to the segment's start; each call adds one more
        // listener to the button.
        segmento.getBoton().onClick.AddListener(() =>
        {
            pointReproductor.irASegmento(segmento.getInicio());
        });
    }


    public List<Segmento> getSegmentoRepository()
    {
        return segmentoRepository.getSegmentos();
    }

    /// <summary>
    /// Removes the segment from every place it is held: its own cleanup, the repository and the
    /// card list in menuSegmentos. The placement counter is lowered but never goes below 0.
    /// </summary>
    public void eliminarSegmento(Segmento segmento, string jsonAsociado)
    {
        segmento.eliminarSegmento();
        segmentoRepository.getSegmentos().Remove(segmento);
        menuSegmentos.removePrefab(segmento);

        if(contadorDeSegmentos > 0)
        {
           contadorDeSegmentos--;
        }
    }

    /// <summary>
    /// Places a card in the row. proporcion times referenceResolution.x cancels to 350, so the
    /// first card goes at x 350 and each later card goes 350 to the right of the card at index
    /// contadorDeSegmentos. For example, the second card reads index 0 at 350, goes to 700 and sets
    /// the counter to 1; the third card then reads index 1 and goes to 1050.
    /// </summary>
    private void instanciarUnSegmento(GameObject segmentPrefab, Segmento ultimoSegmento)
    {
        RectTransform rectTransformPrefab = segmentPrefab.GetComponent<RectTransform>();
        GameObject instancia;
        lista = menuSegmentos.getSegmentos().Count;

        // Spacing comes from the reference resolution of the Canvas that holds menuDesactivado,
        // not from the screen size.
        CanvasScaler canvasScaler = menuDesactivado.GetComponentInParent<Canvas>().GetComponent<CanvasScaler>();
        float proporcion = 350 / canvasScaler.referenceResolution.x;

        if (lista != 0)
        {
            RectTransform rectTransformUltimo = menuSegmentos.getSegmentos()[contadorDeSegmentos].GetComponent<RectTransform>();

            float anchoDeseado = proporcion * canvasScaler.referenceResolution.x;
            Vector2 posicion = new Vector2(rectTransformUltimo.anchoredPosition.x + anchoDeseado, desplazador.transform.localPosition.y);
            // The scale is reset on the prefab asset and copied to the instance, so every card
            // starts at scale 1 whatever scale the asset had.
            rectTransformPrefab.localScale = new Vector3(1, 1, 1);
            instancia = Instantiate(segmentPrefab, menuDesactivado);
            RectTransform rectTransformInstancia = instancia.GetComponent<RectTransform>();
            rectTransformInstancia.anchoredPosition = posicion;
            rectTransformInstancia.localRotation = Quaternion.identity;
            rectTransformInstancia.localScale = rectTransformPrefab.localScale;
            contadorDeSegmentos++;
        }
        else
        {

            float anchoDeseado = proporcion * canvasScaler.referenceResolution.x;
            Vector2 posicion = new Vector2(anchoDeseado, desplazador.transform.localPosition.y);

            rectTransformPrefab.localScale = new Vector3(1, 1, 1);
            instancia = Instantiate(segmentPrefab, menuDesactivado);
            RectTransform rectTransformInstancia = instancia.GetComponent<RectTransform>();
            rectTransformInstancia.anchoredPosition = posicion;
            rectTransformInstancia.localRotation = Quaternion.identity;
            rectTransformInstancia.localScale = rectTransformPrefab.localScale;
        }

        // The instance's Button becomes the segment's button and gets the seek listener. The
        // segment's prefab reference then points at this instance, which cambiarAEdicionLosPrefabs
        // and finalizarSegmento use to reach its children.
        Button boton = instancia.GetComponent<Button>();
        ultimoSegmento.asignarBoton(boton);
        asignarSegmento(ultimoSegmento);
        ultimoSegmento.asignarPrefab(instancia);
        menuSegmentos.setSegmentos(instancia);


    }

    private void setearTextos(GameObject segmentPrefab, Segmento ultimoSegmento)
    {
        // Texts are found in hierarchy order, and indexes 0 to 4 are used as id, description,
        // start, end and correlativities. Times are cut to whole seconds, so a start of 65.8 shows
        // as 00:01:05.
        TextMeshProUGUI[] texts = segmentPrefab.GetComponentsInChildren<TextMeshProUGUI>();

        string momentoIn = ConvertirIntAHoraMinutoSegundo((int)ultimoSegmento.getInicio());
        string momentoFin = ConvertirIntAHoraMinutoSegundo((int)ultimoSegmento.getFin());

        if (texts.Length != 0)
        {
            texts[0].text = ultimoSegmento.getId().ToString();
            texts[1].text = ultimoSegmento.getDescripcion();
            texts[2].text = momentoIn;
            texts[3].text = momentoFin;
            texts[4].text = ultimoSegmento.getCorrelatividades();
        }
    }

    /// <summary>
    /// Saves a loaded list to the repository and builds one card per segment, in list order. Each
    /// segment's prefab is the shared asset until instanciarUnSegmento swaps in that segment's own
    /// instance.
    /// </summary>
    public void inicializarSegmentos(List<Segmento> segmentoList)
    {
        foreach (Segmento segmento in segmentoList)
        {
            segmento.asignarPrefab(segmentPrefab);
        }
        segmentoRepository.saveSegmento(segmentoList);

        foreach (Segmento segmento in segmentoList)
        {
            // Configurar los textos en el prefab instanciado
            setearTextos(segmentPrefab, segmento);

            // Instanciar el prefab en el frustum

            instanciarUnSegmento(segmentPrefab, segmento);
        }
    }

    /// <summary>
    /// Builds cards the same way as inicializarSegmentos but does not save, so filtered or sorted
    /// views leave the repository unchanged.
    /// </summary>
    public void inicializarSegmentosFiltrados(List<Segmento> segmentoList)
    {
        foreach (Segmento segmento in segmentoList)
        {
            segmento.asignarPrefab(segmentPrefab);
        }

        foreach (Segmento segmento in segmentoList)
        {
            // Configurar los textos en el prefab instanciado
            setearTextos(segmentPrefab, segmento);

            // Instanciar el prefab en el frustum

            instanciarUnSegmento(segmentPrefab, segmento);
        }
    }

    public void setJsonAsociado(string jsonAsoc)
    {
        this.jsonAsociado = jsonAsoc;
    }

    public string getJsonAsociado()
    {
        return jsonAsociado;
    }


    private string ConvertirIntAHoraMinutoSegundo(int tiempoEnSegundos)
    {
        int horas = tiempoEnSegundos / 3600;
        int minutos = (tiempoEnSegundos % 3600) / 60;
        int segundos = tiempoEnSegundos % 60;

        // Devolver el tiempo en formato "00:00:00"
        return string.Format("{0:D2}:{1:D2}:{2:D2}", horas, minutos, segundos);
    }


    public void cambiarAEdicionLosPrefabs(Segmento segmento)
    {
        // Child 7 of the card's first child is used as the confirm button. The previous listener is
        // removed, so repeated edits run the save only once.
        GameObject botonConfirmar = segmento.getPrefab().transform.GetChild(0).GetChild(7).gameObject;
        ToggleDescYCorr(segmento);

        botonConfirmar.GetComponent<Button>().onClick.RemoveAllListeners();
        botonConfirmar.GetComponent<Button>().onClick.AddListener(() =>
        {
            setDescripcionyCorrelatividad(segmento);
        });
    }

    /// <summary>
    /// Shows or hides a card's edit controls at child indexes 5, 6 and 7 of its first child: the
    /// description input, the correlativity input and the confirm button. It also reports the mode
    /// to playButton.
    /// </summary>
    public void activarIngresoDeDescYCorr(Segmento segmento, bool activacion)
    {
        GameObject prefabInfoSegmento = segmento.getPrefab().transform.GetChild(0).gameObject;
        GameObject inpDescrpPrefab = prefabInfoSegmento.transform.GetChild(5).gameObject;
        GameObject inpCorrelPrefab = prefabInfoSegmento.transform.GetChild(6).gameObject;
        GameObject btnConfirmarPrefab = prefabInfoSegmento.transform.GetChild(7).gameObject;

        inpDescrpPrefab.SetActive(activacion);
        inpCorrelPrefab.SetActive(activacion);
        btnConfirmarPrefab.SetActive(activacion);

        intpuTextsDesplegados = activacion;
        playButton.modoEdicionActivo(activacion);
    }

    private void ToggleDescYCorr(Segmento segmento)
    {
        // The description input's active state decides the toggle: if it is shown, the controls
        // close; if it is hidden, they open.
        if (segmento.getPrefab().transform.GetChild(0).GetChild(5).gameObject.activeSelf)
        {
            activarIngresoDeDescYCorr(segmento, false);
            return;
        }
        activarIngresoDeDescYCorr(segmento, true);

    }

    public void setDescripcionyCorrelatividad(Segmento segmento)
    {
        GameObject prefabInfoSegmento = segmento.getPrefab().transform.GetChild(0).gameObject;
        GameObject inpDescrpPrefab = prefabInfoSegmento.transform.GetChild(5).gameObject;
        GameObject inpCorrelPrefab = prefabInfoSegmento.transform.GetChild(6).gameObject;

        TMP_InputField inputFieldDesc = inpDescrpPrefab.GetComponentInChildren<TMP_InputField>();
        TMP_InputField inputFieldCorrelatividad = inpCorrelPrefab.GetComponentInChildren<TMP_InputField>();

        string nuevaDesc = inputFieldDesc.text;
        string nuevaCorrel = inputFieldCorrelatividad.text;

        // Blank or whitespace-only input keeps the current value, so either field can be edited
        // alone.
        if (!string.IsNullOrWhiteSpace(nuevaDesc))
        {
            segmento.setDescripcion(nuevaDesc);
        }

        if (!string.IsNullOrWhiteSpace(nuevaCorrel))
        {
            segmento.setCorrelatividades(nuevaCorrel);
        }
        // The card is refreshed from the segment and then closed, and both inputs are emptied for
        // the next edit.
        setearTextos(segmento.getPrefab(), segmento);
        activarIngresoDeDescYCorr(segmento, false);

        inputFieldDesc.text = "";
        inputFieldCorrelatividad.text = "";
    }

    /// <summary>
    /// Replaces the repository's contents with the given list; the cards on screen are not rebuilt
    /// here.
    /// </summary>
    public void recargarSegmentos(List<Segmento> segmentos)
    {
        segmentoRepository.getSegmentos().Clear();
        segmentoRepository.saveSegmento(segmentos);

    }


    /// <summary>
    /// Destroy all cards, empty the card list, then rebuild from the given list. Clearing first
    /// makes placement start again at the first-card position.
    /// </summary>
    public void filtrarSegmentos(List<Segmento> segmentosAfiltrar)
    {
        DestruirPrefabs();
        menuSegmentos.getSegmentos().Clear();
        inicializarSegmentosFiltrados(segmentosAfiltrar);
        
    }
    //Metodo para reordenar prefabs segun su tiempo de inicio

    public void filtrarPorTiempo()
    {
        List<Segmento> lista = listaporTiempo();
        filtrarSegmentos(lista);
    }

    private List<Segmento> listaporTiempo()
    {
        // OrderBy returns a new list sorted by start time, so only the cards are reordered, not
        // the repository. Because the sort is stable, ties keep their repository order.
        return getSegmentoRepository().OrderBy(segmento => segmento.inicioSegmento).ToList();
    }

    public void volverAlMenu()
    {
        // Save first: DestruirTodos empties the repository, and guardarSegmentos skips an empty
        // repository.
        guardarSegmentos();
        DestruirTodos();

        menuInicial.SetActive(true);
    }

    //Metodo para destruir
    private void DestruirTodos()
    {
        DestruirPrefabs();
        segmentoRepository.getSegmentos().Clear();
        menuSegmentos.getSegmentos().Clear();
    }

    private void DestruirPrefabs()
    {
        foreach (GameObject prefab in menuSegmentos.getSegmentos())
        {
            if (prefab != null)
            {
                Destroy(prefab);
                // The counter is reset so the next placement starts again from index 0.
                contadorDeSegmentos = 0;
            }
        }
    }

    public void finalizarSegmento(Segmento segmento, float tiempoFinal)
    {
        // Child 3 of the card's first child holds the end-time text.
        GameObject prefabInfoSegmento = segmento.getPrefab().transform.GetChild(0).gameObject;
        GameObject momentoFinObj = prefabInfoSegmento.transform.GetChild(3).gameObject;
        TMP_Text txtMomFinFont = momentoFinObj.GetComponent<TMP_Text>();

                
        segmento.setFin(tiempoFinal);
        txtMomFinFont.text = ConvertirIntAHoraMinutoSegundo((int)tiempoFinal);
        setearTextos(segmento.getPrefab(), segmento);
        

    }

    public void inicializarPorJson(string jsonAsociado)
    {
        // Loading runs only while the start menu is hidden.
        if (!menuInicial.activeSelf)
        {
            List<Segmento> segmentos = jsonSaver.LoadFromJson(jsonAsociado);
            inicializarSegmentos(segmentos);
            // The first automatic save comes 2 s after loading.
            InvokeRepeating("guardarSegmentos", 2.0f, 300f); // Guardado automático cada 300 segundos
        }
    }


    public void guardarSegmentos()
    {
        // An empty repository is never passed to SaveToJson.
        if (segmentoRepository.getSegmentos().Count != 0)
        {
            jsonSaver.SaveToJson(segmentoRepository.getSegmentos(), jsonAsociado);
        }
    }

    private void OnApplicationQuit()
    {
        guardarSegmentos(); // Guardar datos al cerrar la aplicación
    }

    /// <summary>
    /// Set once the full list has been shown for an empty filter, so later empty-text events do not
    /// rebuild it again. Any non-empty filter clears it.
    /// </summary>
    private bool _yaSeEjecuto;

    private void OnFiltroCambiado(string texto)
    {
        if (string.IsNullOrEmpty(texto))
        {
            if (!_yaSeEjecuto)
            {
                filtrarSegmentos(getSegmentoRepository());
                _yaSeEjecuto = true;
            } 
            
        }
        else
        {
            // Non-empty text shows only the matching segments from the repository, and the row is
            // rebuilt from scratch on each change.
            segmentosFiltrados = SegmentoFilter.FiltrarPorCoincidencia(getSegmentoRepository(), texto);
            filtrarSegmentos(segmentosFiltrados);
            _yaSeEjecuto = false;

        }
    }
}
