/*
 * Returns the VideoPlayer on its own object, looked up anew on each call.
 */
using UnityEngine;
using UnityEngine.Video;

public class VideoController : MonoBehaviour
{
    public VideoPlayer GetVideoPlayer()
    {
        return GetComponent<VideoPlayer>();
    }
}
