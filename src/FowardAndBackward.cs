using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class FowardAndBackward : MonoBehaviour
{
    // Start is called before the first frame update
    private VideoPlayer videoPlayer;

    void Start()
    {
        // Buscar GameObject con el tag "VideoTag"
        GameObject videoObject = GameObject.FindGameObjectWithTag("VideoTag");

        if (videoObject != null)
        {
            videoPlayer = videoObject.GetComponent<VideoPlayer>();
        }

        
    }

    void Update()
    {
        // The arrow keys use 15 s steps; the 5 s steps are reached only through the public
        // methods.
        if(Input.GetKeyDown(KeyCode.RightArrow)){
            SeekForward15();
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SeekBackward15();
        }

    }

    private float seekSeconds = 5f; // Nro de Segundos que adelantar o retroceder
    private float seekSeconds15 = 15f;

    public void SeekForward5()
    {
        // Returns when there is no player or its stream cannot seek. The target is clamped to the
        // length, so a seek near the end stops at the final frame.
        if (videoPlayer == null || !videoPlayer.canSetTime)
            return;

        double targetTime = videoPlayer.time + seekSeconds;

        if (targetTime > videoPlayer.length)
        {
            targetTime = videoPlayer.length; // no se pasa del final
        }

        videoPlayer.time = targetTime;
    }

    public void SeekBackward5()
    {
        if (videoPlayer == null || !videoPlayer.canSetTime)
            return;

       

        double targetTime = videoPlayer.time - seekSeconds;

        if (targetTime < 0)
        {
            targetTime = 0; // no se pasa del principio
        }

        videoPlayer.time = targetTime;
    }

    public void SeekForward15()
    {
        if (videoPlayer == null || !videoPlayer.canSetTime)
            return;

        double targetTime = videoPlayer.time + seekSeconds15;

        if (targetTime > videoPlayer.length)
        {
            targetTime = videoPlayer.length; // no se pasa del final
        }

        videoPlayer.time = targetTime;
    }

    public void SeekBackward15()
    {
        if (videoPlayer == null || !videoPlayer.canSetTime)
            return;

        // Asegurar que no se pase del principio
        double targetTime = videoPlayer.time - seekSeconds15;

        // Clamped at zero, so seeking back from 10 s lands on 0 rather than -5.
        if (targetTime < 0)
        {
            targetTime = 0;
        }

        videoPlayer.time = targetTime;
    }
}
