/*
 * Tests the segment editor end to end by sending text commands to a fresh `Escena` and checking
 * the screen text each command returns, along with the scene's objects, repository and saved JSON
 * file. `Ejecutar` runs commands in order and returns only the last screen. It first swaps the
 * token JSON for this instance's temporary path. `Crear` builds on `Ejecutar` to fill in and
 * submit the new-segment form. `Guardados` reads back the ids that were written to that same path.
 * xUnit makes a new `Tests` instance for every test, so each test starts with its own scene and
 * file path.
 */
using System.IO;
using System.Linq;
using Sources;
using Sources.Scripts;
using UnityEngine;
using Xunit;

// The stand-in's state is static, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh scene from the host example and drives it with the user's commands.
public class Tests
{
    private Escena escena = Escena.Construir();
    /// <summary>
    /// A random name keeps the tests' files apart, and the file does not exist until the scene
    /// saves it.
    /// </summary>
    private string json = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");

    private string Ejecutar(params string[] lineas)
    {
        // `ToList` makes the selector run for every line. Calling `Last` on the lazy projection
        // alone may evaluate only the final element, and the earlier commands would never run.
        return lineas.Select(linea => escena.Ejecutar(linea.Replace("JSON", json))).ToList().Last();
    }

    private string Crear(string descripcion, string correlatividad)
    {
        // The form is opened, both fields typed and Crear clicked. The returned screen is the one
        // shown after creation.
        return Ejecutar("click Segmento+", "type Descripcion " + descripcion, "type Correlatividad " + correlatividad, "click Crear");
    }

    private int[] Guardados()
    {
        // Only the ids are compared, in the order the file stores them.
        return new JsonSaver().LoadFromJson(json).Select(segmento => segmento.getId()).ToArray();
    }

    [Fact]
    public void CreaSegmentosConElBotonYConEnter()
    {
        // Return before the form is open must not create a segment.
        Ejecutar("open JSON 100", "wait 3", "key Return");
        Assert.Empty(escena.creador.getSegmentoRepository());
        Ejecutar("click Segmento+", "type Descripcion Intro", "type Correlatividad cap1");
        // Opening the form pauses playback, and creating the segment resumes it.
        Assert.False(escena.video.isPlaying);
        Ejecutar("click Crear");
        Assert.True(escena.video.isPlaying);
        string pantalla = Ejecutar("wait 2", "click Segmento+", "type Descripcion Otro", "key Return");
        // Cards step 350 along x. Intro was created at 3 s, and Otro 2 s later at 5 s, by pressing
        // Return instead of clicking.
        Assert.Contains("card (350, 0): 1 | Intro | 00:00:03 | 00:00:01 | cap1\ncard (700, 0): 2 | Otro | 00:00:05 | 00:00:01 | cap1\n", pantalla);
        Assert.True(escena.video.isPlaying);
    }

    [Fact]
    public void ClicEnLaTarjetaVaAlInicio()
    {
        Ejecutar("open JSON 100", "wait 3");
        Crear("Intro", "");
        // At 7 s, clicking card 1 seeks back to its 3 s start.
        Ejecutar("wait 4", "click 1");
        Assert.Equal(3, escena.video.time, 0.01);
    }

    [Fact]
    public void EditaDescripcionYCorrelatividades()
    {
        Ejecutar("open JSON 100");
        Crear("Intro", "cap1");
        // Space typed while editing must not pause playback.
        Ejecutar("edit 1", "key Space");
        Assert.True(escena.video.isPlaying);
        string pantalla = Ejecutar("type 1/InputDescripcion Nueva", "click 1/Confirmar");
        Assert.Contains("1 | Nueva | 00:00:00 | 00:00:01 | cap1", pantalla);
        Assert.False(escena.Buscar("1/Confirmar").activeSelf);
        Ejecutar("edit 1", "type 1/InputCorrelatividad cap9", "click 1/Confirmar");
        Assert.Equal(("Nueva", "cap9"), (escena.BuscarSegmento("1").getDescripcion(), escena.BuscarSegmento("1").getCorrelatividades()));
    }

    [Fact]
    public void FinalizaEnElTiempoActual()
    {
        Ejecutar("open JSON 100");
        Crear("Intro", "");
        // After 7 s of playback, ending segment 1 sets its end to the current time.
        string pantalla = Ejecutar("wait 7", "end 1");
        Assert.Equal(7f, escena.BuscarSegmento("1").getFin(), 0.01f);
        Assert.Contains("1 | Intro | 00:00:00 | 00:00:07 | ", pantalla);
    }

    [Fact]
    public void EliminaSegmentoYTarjeta()
    {
        Ejecutar("open JSON 100");
        Crear("A", "");
        Crear("B", "");
        Crear("C", "");
        Ejecutar("delete 2");
        Crear("D", "");
        // Ids are not reused, so D gets 4 after 2 is deleted.
        Assert.Equal(new[] { 1, 3, 4 }, escena.creador.getSegmentoRepository().Select(segmento => segmento.getId()));
        Assert.Equal(3, escena.Buscar("Contenido").transform.childCount);
        // The remaining cards keep their slots. C stays at 1050, and D takes the fourth slot at
        // 1400 even though only three cards exist.
        Assert.Contains("card (1050, 0): 3 | C", Ejecutar("show"));
        Assert.Contains("card (1400, 0): 4 | D", Ejecutar("show"));
    }

    [Fact]
    public void FiltraPorDescripcionOCorrelatividades()
    {
        Ejecutar("open JSON 100");
        Crear("Intro", "cap1");
        Crear("Ejemplo", "cap2");
        // Filtering ignores case, on both the description and the correlativity text.
        Assert.DoesNotContain("Intro", Ejecutar("type Filtro EJEMPLO"));
        Assert.Contains("card (350, 0): 2 | Ejemplo", Ejecutar("show"));
        Assert.DoesNotContain("Ejemplo", Ejecutar("type Filtro Cap1"));
        string pantalla = Ejecutar("type Filtro");
        Assert.Contains("card (350, 0): 1 | Intro", pantalla);
        Assert.Contains("card (700, 0): 2 | Ejemplo", pantalla);
    }

    [Fact]
    public void OrdenaPorInicio()
    {
        Ejecutar("open JSON 100", "wait 10");
        Crear("Tarde", "");
        // Seeking 15 s back from 10 s stops at 0, so Temprano starts at 0 and has the smaller
        // start despite the larger id.
        Ejecutar("click -15");
        Crear("Temprano", "");
        // Removing " | 00:00:01 | " joins each card's start time straight to the next line. With
        // an empty correlativity, that lets both cards be matched as one string.
        Assert.Contains("card (350, 0): 2 | Temprano | 00:00:00\ncard (700, 0): 1 | Tarde | 00:00:10", Ejecutar("click Ordenar").Replace(" | 00:00:01 | ", ""));
    }

    [Fact]
    public void AbreElJsonGuardadoYGuardaCada300Segundos()
    {
        Ejecutar("open JSON 100");
        Assert.Empty(escena.creador.getSegmentoRepository());
        Assert.False(File.Exists(json));
        Segmento guardado = new Segmento("Guardado", "Usuario", 4, 9, "cap1");
        guardado.id = 7;
        new JsonSaver().SaveToJson(new[] { guardado }.ToList(), json);

        // A new scene re-opens the file written just above, so loading is tested rather than
        // leftover state.
        escena = Escena.Construir();
        Assert.Contains("card (350, 0): 7 | Guardado | 00:00:04 | 00:00:09 | cap1", Ejecutar("open JSON 100"));
        Crear("Nuevo", "");
        // The next id follows the loaded maximum: 7 gives 8.
        Assert.Equal(8, escena.BuscarSegmento("8").getId());
        Ejecutar("wait 2.1");
        Assert.Equal(new[] { 7, 8 }, Guardados());
        Crear("Otro", "");
        Ejecutar("wait 299.8");
        // The new segment Otro is not written yet 299.8 s after the 2.1 s wait; after 0.2 s more,
        // at 300 s, it is.
        Assert.Equal(2, Guardados().Length);
        Ejecutar("wait 0.2");
        Assert.Equal(new[] { 7, 8, 9 }, Guardados());
    }

    [Fact]
    public void GuardaAlVolverYAlSalir()
    {
        Ejecutar("open JSON 100");
        Crear("A", "");
        Assert.Contains("MenuInicial on", Ejecutar("click Volver"));
        Assert.Equal(new[] { 1 }, Guardados());
        Assert.Empty(escena.creador.getSegmentoRepository());
        Ejecutar("open JSON 100", "delete 1", "click Volver");
        Assert.Equal(new[] { 1 }, Guardados());
        Ejecutar("open JSON 100");
        Crear("B", "");
        // The quit handler is expected to save segment B too.
        Application.Quit();
        Assert.Equal(new[] { 1, 2 }, Guardados());
    }

    [Fact]
    public void PlayPausaYSuImagen()
    {
        Assert.Contains("playing speed 1 pitch 1 button Pausa", Ejecutar("open JSON 100"));
        Assert.Contains("paused speed 1 pitch 1 button Play", Ejecutar("key Space"));
        Assert.Contains("playing", Ejecutar("click Play"));
        Ejecutar("click Segmento+", "key Space");
        Assert.False(escena.video.isPlaying);
    }

    [Fact]
    public void SaltaCincoYQuinceSegundosSinSalirseDelVideo()
    {
        Ejecutar("open JSON 30", "wait 10", "key Space");
        // With a 30 s video paused at 10 s, the right arrow jumps 15 s to 25. The steps of +5 to
        // 30, then -5, the left arrow (-15) and the buttons follow, each clamped: 10 - 15 stops at
        // 0, and 15 + 15 stops at 30.
        Assert.Contains("00:00:25", Ejecutar("key RightArrow"));
        Assert.Contains("00:00:30", Ejecutar("click +5"));
        Assert.Contains("00:00:25", Ejecutar("click -5"));
        Assert.Contains("00:00:10", Ejecutar("key LeftArrow"));
        Assert.Contains("00:00:00", Ejecutar("click -15"));
        Assert.Contains("00:00:15", Ejecutar("click +15"));
        Assert.Contains("00:00:30", Ejecutar("click +15"));
        Assert.Contains("00:00:00", Ejecutar("click -15", "click -15", "click -5"));
    }

    [Fact]
    public void VelocidadYTonoDelAudio()
    {
        // At speed 1.2, 2 s of waiting plays 2.4 s, shown as 00:00:02. At speed 2, 2 s more adds 4
        // s, giving 6.4 s, shown as 00:00:06. The pitch follows the speed, and 100 s displays as
        // 00:01:40.
        Assert.Contains("00:00:02 / 00:01:40 playing speed 1.2 pitch 1.2", Ejecutar("open JSON 100", "click x1.2", "wait 2"));
        Assert.Contains("00:00:06 / 00:01:40 playing speed 2 pitch 2", Ejecutar("click x2", "wait 2"));
    }

    [Fact]
    public void MuestraHorasMinutosYSegundos()
    {
        // 3725 s is 1 hour, 2 minutes and 5 seconds.
        Assert.Contains("video 00:00:00 / 01:02:05", Ejecutar("open JSON 3725"));
    }

    [Fact]
    public void ArrastraUnaTarjeta()
    {
        Ejecutar("open JSON 100");
        Crear("A", "");
        // The card starts at (350, 0). Dragging the pointer from (100, 50) to (300, 150) moves it
        // by (200, 100), to (550, 100).
        Assert.Contains("card (550, 100): 1 | A", Ejecutar("mouse 100 50", "drag 1 300 150"));
        // The card's alpha returns to full once the drag ends.
        Assert.Equal(1f, escena.Buscar("1").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void VolverSeMuestraSobreElTituloYSeOcultaDosSegundosDespues()
    {
        // Volver shows while the pointer is over the title or the button. It hides about 2 s after
        // the pointer leaves, with 1.8 s still shown and 2.1 s hidden.
        Assert.Contains("Volver hidden", Ejecutar("open JSON 100", "wait 2.1"));
        Assert.Contains("Volver shown", Ejecutar("enter Titulo", "wait 3"));
        Assert.Contains("Volver shown", Ejecutar("exit Titulo", "wait 1.8"));
        Assert.Contains("Volver hidden", Ejecutar("wait 0.3"));
        Assert.Contains("Volver shown", Ejecutar("enter Volver", "wait 3"));
        // Holding the button down keeps it shown after the pointer exits, until it is released.
        Assert.Contains("Volver shown", Ejecutar("down Volver", "exit Volver", "wait 3"));
        Assert.Contains("Volver hidden", Ejecutar("up Volver", "wait 2.1"));
    }

    [Fact]
    public void ControlesYCursorSeOcultanSinMovimiento()
    {
        // The controls and bar hide about 2 s after the last mouse move and reappear on movement.
        Assert.Contains("Controles off, Barra off", Ejecutar("open JSON 100", "wait 2.1"));
        Assert.Contains("Controles on, Barra on", Ejecutar("mouse 10 10"));
        Assert.Contains("Controles off, Barra off, Volver hidden, cursor visible", Ejecutar("wait 2", "mouse 20 20", "wait 2.1"));
        // A key press also brings the controls back.
        Assert.Contains("Controles on", Ejecutar("key Space", "wait 0.1"));
        Assert.Contains("cursor visible", Ejecutar("wait 1.6"));
        // The cursor is still visible 1.7 s after the key press and hidden by 1.9 s.
        Assert.Contains("cursor hidden", Ejecutar("wait 0.2"));
    }
}
