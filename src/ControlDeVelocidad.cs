using UnityEngine;
using UnityEngine.Video;

public class ControlDeVelocidad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Each speed preset sets video speed and audio pitch to the same factor so the sound keeps
    /// pace with the picture. The first AudioSource under the player must exist or the pitch line
    /// throws.
    /// </summary>
    public static void SpeedX1(VideoPlayer videoPlayer)
    {
        AudioSource audioComponent = videoPlayer.GetComponentInChildren<AudioSource>();
        videoPlayer.playbackSpeed = 1f;
        audioComponent.pitch = 1f;
    }
    public static void SpeedX12(VideoPlayer videoPlayer)
    {
        AudioSource audioComponent = videoPlayer.GetComponentInChildren<AudioSource>();
        videoPlayer.playbackSpeed = 1.2f;
        audioComponent.pitch = 1.2f;
    }
    public static void SpeedX15(VideoPlayer videoPlayer)
    {
        AudioSource audioComponent = videoPlayer.GetComponentInChildren<AudioSource>();
        videoPlayer.playbackSpeed = 1.5f;     // Establece la velocidad de reproducción en 1.5x
        audioComponent.pitch = 1.5f;
    }

    // Método para establecer la velocidad de reproducción en 2.0x
    public static void SpeedX2(VideoPlayer videoPlayer)
    {
        AudioSource audioComponent = videoPlayer.GetComponentInChildren<AudioSource>();
        videoPlayer.playbackSpeed = 2f; // Establece la velocidad de reproducción en 2.0x
        audioComponent.pitch = 2f;
    }
}
