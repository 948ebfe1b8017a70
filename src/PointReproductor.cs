/*
 * Reads and sets the playback time, in seconds, of the video player that videoController returns.
 */
using UnityEngine;

public class PointReproductor : MonoBehaviour
{
    public VideoController videoController;

    public float getVideoTime()
    {
        return (float)videoController.GetVideoPlayer().time;
    }

    public void irASegmento(float inicio)
    {
        videoController.GetVideoPlayer().time = inicio;
    }
}
