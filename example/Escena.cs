/*
 * Builds a scene on the engine in stubs and drives it with one-line text commands. Construir
 * clears the engine's scene and creates each object through Crear, which also files it by name in
 * objetos. It then wires the scripts' fields and button listeners, registers the segment card as
 * an asset and runs one zero-length frame, so scripts get Start only after their fields are set.
 * Ejecutar parses a command, finds its target through Buscar and acts on it by clicks, pointer
 * handlers, keys, mouse moves or 0.1 s frames. It then returns Mostrar's text of the screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Sources;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The host's part, which a Unity scene does in the editor: builds the scene out of the scripts,
/// joins their fields and buttons, and turns the user's commands into clicks, keys, pointer events
/// and frames.
/// </summary>
public class Escena
{
    public CreadorDeSegmentos creador;
    public VideoPlayer video;
    /// <summary>
    /// Every object made by Crear, keyed by its name. Buscar tries it with TryGetValue, but Mostrar
    /// indexes it directly, so a name missing there throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, GameObject> objetos = new Dictionary<string, GameObject>();

    public static Escena Construir()
    {
        // Clears the earlier scene list, clock, input and cursor state, so a second Construir
        // starts from nothing.
        UnityHost.LoadEmptyScene();
        Escena escena = new Escena();
        GameObject canvas = escena.Crear("Canvas", null);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);

        escena.Crear("MenuInicial", canvas);
        GameObject objetoVideo = escena.Crear("Video", canvas);
        // The tag lets FindGameObjectWithTag("VideoTag") reach this object while it is active in
        // the hierarchy.
        objetoVideo.tag = "VideoTag";
        escena.video = objetoVideo.AddComponent<VideoPlayer>();
        // AddComponent runs each script's Awake at once, before the fields below are assigned, so
        // only Start in the final frame sees the wiring.
        VideoController videoController = objetoVideo.AddComponent<VideoController>();
        FowardAndBackward saltos = objetoVideo.AddComponent<FowardAndBackward>();
        HoverRawImage hover = objetoVideo.AddComponent<HoverRawImage>();
        // The audio is a child of the video object, which is where Mostrar's
        // GetComponentInChildren<AudioSource> finds the pitch it prints.
        escena.Crear("Audio", objetoVideo).AddComponent<AudioSource>();

        GameObject play = escena.Crear("Play", canvas);
        // The sprites' names are what Mostrar prints after "button", so the printed word tells
        // which sprite the Play image holds.
        Sprite spritePlay = new Sprite { name = "Play" };
        play.AddComponent<Image>().sprite = spritePlay;
        PlayButton playButton = play.AddComponent<PlayButton>();
        playButton.videoController = videoController;
        playButton.spritePlay = spritePlay;
        playButton.spritePausa = new Sprite { name = "Pausa" };
        play.AddComponent<Button>().onClick.AddListener(playButton.TogglePlayPause);

        GameObject controles = escena.Crear("Controles", canvas);
        escena.Boton("-5", controles, saltos.SeekBackward5);
        escena.Boton("+5", controles, saltos.SeekForward5);
        escena.Boton("-15", controles, saltos.SeekBackward15);
        escena.Boton("+15", controles, saltos.SeekForward15);
        // The lambdas read escena.video when clicked, not when the button is built.
        escena.Boton("x1", controles, () => ControlDeVelocidad.SpeedX1(escena.video));
        escena.Boton("x1.2", controles, () => ControlDeVelocidad.SpeedX12(escena.video));
        escena.Boton("x1.5", controles, () => ControlDeVelocidad.SpeedX15(escena.video));
        escena.Boton("x2", controles, () => ControlDeVelocidad.SpeedX2(escena.video));
        GameObject barra = escena.Crear("Barra", canvas);
        PointReproductor pointReproductor = barra.AddComponent<PointReproductor>();
        pointReproductor.videoController = videoController;
        hover.objectToShow = controles;
        hover.objectToShow2 = barra;
        hover.videoController = videoController;

        GameObject titulo = escena.Crear("Titulo", canvas);
        titulo.AddComponent<Image>();
        HoverController hoverTitulo = titulo.AddComponent<HoverController>();

        // Kept on escena so BuscarSegmento and the edit, end and delete commands reach the same
        // creator that the buttons call.
        CreadorDeSegmentos creador = escena.creador = escena.Crear("CreadorDeSegmentos", canvas).AddComponent<CreadorDeSegmentos>();
        escena.Boton("Segmento+", canvas, creador.crearMenuCreacionSegmento);
        GameObject menuCreacion = escena.Crear("MenuCreacion", canvas);
        creador.inputField = escena.Crear("Descripcion", menuCreacion).AddComponent<TMP_InputField>();
        creador.inputFieldCorrelatividad = escena.Crear("Correlatividad", menuCreacion).AddComponent<TMP_InputField>();
        escena.Boton("Crear", menuCreacion, creador.crearSegmentoPorBoton);

        GameObject menuDeSegmento = escena.Crear("MenuDeSegmento", canvas);
        menuDeSegmento.tag = "MenuDeSegmento";
        escena.Crear("Contenido", menuDeSegmento);
        escena.Crear("Desplazador", menuDeSegmento).tag = "Desplazador";
        creador.filtroDeBusqueda = escena.Crear("Filtro", canvas).AddComponent<TMP_InputField>();
        escena.Boton("Ordenar", canvas, creador.filtrarPorTiempo);
        hoverTitulo.primeraImagen = titulo;
        // Boton returns the Button, and the Image is added to its object afterwards. Mostrar
        // reports Volver as shown or hidden from that Image's enabled flag.
        hoverTitulo.segundoBoton = escena.Boton("Volver", canvas, creador.volverAlMenu);
        hoverTitulo.segundoBoton.gameObject.AddComponent<Image>();

        // Read back from objetos because Construir kept no local for it; the open command hides
        // it.
        creador.menuInicial = escena.objetos["MenuInicial"];
        creador.menuCreacion = menuCreacion;
        creador.menuSegmentos = menuDeSegmento.AddComponent<MenuSegmentos>();
        creador.playButton = playButton;
        creador.pointReproductor = pointReproductor;
        creador.contadorDeVideo = barra.AddComponent<ContadorDeVideo>();
        // Register takes the card and its children out of the scene list, so RunFrame gives the
        // template's DragButton no Start or Update.
        Resources.Register("Segmento", CrearTarjeta());

        // The scene's first frame, where the scripts start.
        UnityHost.RunFrame(0f);
        return escena;
    }

    // The card asset: child 0 holds the five texts, the two edit inputs and the confirm button.
    private static GameObject CrearTarjeta()
    {
        GameObject tarjeta = new GameObject("Segmento");
        tarjeta.GetComponent<RectTransform>().rect = new Rect { width = 300, height = 150 };
        tarjeta.AddComponent<Image>();
        tarjeta.AddComponent<Button>();
        tarjeta.AddComponent<DragButton>();
        GameObject info = new GameObject("Info");
        info.transform.SetParent(tarjeta.transform);
        // Mostrar prints a card's TextMeshProUGUI texts depth first, so this order makes a card
        // read Id | Texto | Inicio | Fin | Correlatividades.
        foreach (string nombre in new[] { "Id", "Texto", "Inicio", "Fin", "Correlatividades", "InputDescripcion", "InputCorrelatividad", "Confirmar" })
        {
            GameObject hijo = new GameObject(nombre);
            hijo.transform.SetParent(info.transform);
            if (nombre.StartsWith("Input"))
                hijo.AddComponent<TMP_InputField>();
            else if (nombre == "Confirmar")
                hijo.AddComponent<Button>();
            else
                hijo.AddComponent<TextMeshProUGUI>();
            // childCount already counts this child, so the five texts stay active and the last
            // three start hidden. For example, at InputDescripcion the count is 6, so it is set
            // inactive.
            hijo.SetActive(info.transform.childCount <= 5);
        }
        return tarjeta;
    }

    private GameObject Crear(string nombre, GameObject padre)
    {
        GameObject objeto = new GameObject(nombre);
        // A null parent makes a root object, as for Canvas.
        objeto.transform.SetParent(padre?.transform);
        // Assigning by index means a repeated name replaces the earlier entry instead of throwing.
        objetos[nombre] = objeto;
        return objeto;
    }

    private Button Boton(string nombre, GameObject padre, UnityAction accion)
    {
        Button boton = Crear(nombre, padre).AddComponent<Button>();
        boton.onClick.AddListener(accion);
        return boton;
    }

    public Segmento BuscarSegmento(string id)
    {
        // Compares the id's decimal text, so "3" matches id 3 but "03" does not. First throws
        // InvalidOperationException when no segment matches.
        return creador.getSegmentoRepository().First(segmento => segmento.getId().ToString() == id);
    }

    // A name of the scene, a segment's id for its card, or ID/CHILD for a named object in that card.
    public GameObject Buscar(string nombre)
    {
        string[] partes = nombre.Split('/');
        // The whole name is tried first, so a scene object wins over a card. Only after that is
        // the first part taken as a segment id.
        if (objetos.TryGetValue(nombre, out GameObject objeto))
            return objeto;
        GameObject tarjeta = BuscarSegmento(partes[0]).getPrefab();
        // The search includes the card itself and, in this engine, inactive children, so hidden
        // parts such as 3/InputDescripcion are found. First throws when no part has that name.
        return partes.Length == 1 ? tarjeta : tarjeta.GetComponentsInChildren<Transform>().First(parte => parte.gameObject.name == partes[1]).gameObject;
    }

    public string Ejecutar(string linea)
    {
        // Words are split on single spaces, so a double space gives an empty word. nombre is empty
        // for a bare command such as show.
        string[] palabras = linea.Split(' ');
        string orden = palabras[0];
        string nombre = palabras.Length > 1 ? palabras[1] : "";
        // Taken before the command runs, so enter, exit, down, up and the start of a drag use the
        // mouse's last position.
        PointerEventData puntero = new PointerEventData { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) };
        switch (orden)
        {
            case "open":
                // In open NAME LENGTH, the length comes from the command because no clip is
                // decoded. For example, open NAME 90 gives a 90 s video starting at 0.
                video.length = Numero(palabras[2]);
                video.time = 0;
                creador.menuInicial.SetActive(false);
                // setJsonAsociado runs first, so the name is already stored when
                // inicializarPorJson runs.
                creador.setJsonAsociado(nombre);
                creador.inicializarPorJson(nombre);
                // Play comes before UpdateButtonImage, so after opening the Play image holds the
                // pause sprite.
                creador.playButton.reproducirVideo();
                creador.playButton.UpdateButtonImage();
                break;
            case "click":
                // Listeners run at once, with no frame, whatever the button's enabled or active
                // state.
                Buscar(nombre).GetComponent<Button>().onClick.Invoke();
                break;
            case "type":
                // Everything after the name is joined back with spaces, so "type Descripcion Intro
                // to it" sets "Intro to it". The field fires onValueChanged only when the text
                // differs.
                Buscar(nombre).GetComponent<TMP_InputField>().text = string.Join(" ", palabras.Skip(2));
                break;
            case "key":
                // The key counts for GetKeyDown in exactly this frame, because RunFrame clears it
                // at its end. A name outside KeyCode makes Enum.Parse throw.
                Input.PressKey(Enum.Parse<KeyCode>(nombre));
                UnityHost.RunFrame(0.1f);
                break;
            case "mouse":
                // In mouse X Y, the move counts toward GetAxis in the 0.1 s frame run next.
                Input.MoveMouse(Numero(palabras[1]), Numero(palabras[2]));
                UnityHost.RunFrame(0.1f);
                break;
            case "enter":
                // A target without the handler interface is skipped silently. GetComponent picks
                // the first component that implements it.
                Buscar(nombre).GetComponent<IPointerEnterHandler>()?.OnPointerEnter(puntero);
                break;
            case "exit":
                Buscar(nombre).GetComponent<IPointerExitHandler>()?.OnPointerExit(puntero);
                break;
            case "down":
                Buscar(nombre).GetComponent<IPointerDownHandler>()?.OnPointerDown(puntero);
                break;
            case "up":
                Buscar(nombre).GetComponent<IPointerUpHandler>()?.OnPointerUp(puntero);
                break;
            case "drag":
                // In drag ID X Y, begin gets the old position, then drag and end both get the new
                // one, with no frame between them.
                Buscar(nombre).GetComponent<IBeginDragHandler>()?.OnBeginDrag(puntero);
                Input.MoveMouse(Numero(palabras[2]), Numero(palabras[3]));
                puntero.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Buscar(nombre).GetComponent<IDragHandler>()?.OnDrag(puntero);
                Buscar(nombre).GetComponent<IEndDragHandler>()?.OnEndDrag(puntero);
                break;
            case "edit":
                creador.cambiarAEdicionLosPrefabs(BuscarSegmento(nombre));
                break;
            case "end":
                // The segment ends at the video time as it stands now, narrowed to float.
                creador.finalizarSegmento(BuscarSegmento(nombre), (float)video.time);
                break;
            case "delete":
                creador.eliminarSegmento(BuscarSegmento(nombre), creador.getJsonAsociado());
                break;
            case "wait":
                // Seconds become rounded 0.1 s frames. For example, wait 2.5 runs 25 frames and
                // moves a playing video at speed 1 by 2.5 s; zero or a negative number runs none.
                for (int frame = (int)Math.Round(Numero(nombre) * 10); frame > 0; frame--)
                    UnityHost.RunFrame(0.1f);
                break;
            case "show":
                break;
            default:
                // An unknown command prints no screen.
                return "unknown command: " + orden + "\n";
        }
        return Mostrar();
    }

    private static float Numero(string texto)
    {
        // Invariant culture makes "1.5" parse the same under any locale. Text that is not a number
        // throws FormatException.
        return float.Parse(texto, CultureInfo.InvariantCulture);
    }

    // What the screen shows: the video, the menus and controls, the cursor, then the cards in order.
    public string Mostrar()
    {
        StringBuilder texto = new StringBuilder();
        // Both times are cut to whole seconds before formatting.
        texto.AppendLine(string.Format(CultureInfo.InvariantCulture, "video {0} / {1} {2} speed {3} pitch {4} button {5}",
            ContadorDeVideo.ConvertirIntAHoraMinutoSegundo((int)video.time), ContadorDeVideo.ConvertirIntAHoraMinutoSegundo((int)video.length),
            video.isPlaying ? "playing" : "paused", video.playbackSpeed, video.GetComponentInChildren<AudioSource>().pitch,
            objetos["Play"].GetComponent<Image>().sprite.name));
        // activeSelf is each object's own flag, so an object under a hidden parent can still print
        // "on".
        texto.AppendLine(string.Join(", ", new[] { "MenuInicial", "MenuCreacion", "Controles", "Barra" }.Select(nombre => nombre + (objetos[nombre].activeSelf ? " on" : " off")))
            + ", Volver " + (objetos["Volver"].GetComponent<Image>().enabled ? "shown" : "hidden") + ", cursor " + (Cursor.visible ? "visible" : "hidden"));
        // Cards come in MenuSegmentos' list order, not sorted by position or id.
        foreach (GameObject tarjeta in creador.menuSegmentos.getSegmentos())
        {
            Vector2 posicion = tarjeta.GetComponent<RectTransform>().anchoredPosition;
            // Only TextMeshProUGUI parts are listed, inactive ones included, so the edit inputs
            // and Confirmar never appear.
            texto.AppendLine(string.Format(CultureInfo.InvariantCulture, "card ({0}, {1}): ", posicion.x, posicion.y)
                + string.Join(" | ", tarjeta.GetComponentsInChildren<TextMeshProUGUI>().Select(parte => parte.text)));
        }
        return texto.ToString();
    }
}
