using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays and pauses the video from the button or the Space key. While the creation menu or a
/// card's edit inputs are open, Space does nothing, so a space typed there leaves the video as it
/// is.
/// </summary>
public class PlayButton : MonoBehaviour
{
    public VideoController videoController;
    public Sprite spritePlay;
    public Sprite spritePausa;

    private bool creandoSegmento = false;
    private bool editandoSegmento = false;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && !creandoSegmento && !editandoSegmento)
        {
            TogglePlayPause();
        }
    }

    public void reproducirVideo()
    {
        videoController.GetVideoPlayer().Play();
    }

    public void pausarVideo()
    {
        videoController.GetVideoPlayer().Pause();
    }

    public void TogglePlayPause()
    {
        if (videoController.GetVideoPlayer().isPlaying)
        {
            pausarVideo();
        }
        else
        {
            reproducirVideo();
        }
        UpdateButtonImage();
    }

    // The button shows what a click will do: pause while playing, play while paused.
    public void UpdateButtonImage()
    {
        GetComponent<Image>().sprite = videoController.GetVideoPlayer().isPlaying ? spritePausa : spritePlay;
    }

    public void crearSegmentoTrue()
    {
        creandoSegmento = true;
    }

    public void crearSegmentoFalse()
    {
        creandoSegmento = false;
    }

    public void modoEdicionActivo(bool activo)
    {
        editandoSegmento = activo;
    }
}
