/*
 * Converts a whole number of seconds to a zero-padded hours:minutes:seconds string, so 3725 gives
 * 1 h, 2 min and 5 s, shown as "01:02:05".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class ContadorDeVideo : MonoBehaviour
{
    public static string ConvertirIntAHoraMinutoSegundo(int tiempoEnSegundos)
    {
        int horas = tiempoEnSegundos / 3600;
        int minutos = (tiempoEnSegundos % 3600) / 60;
        int segundos = tiempoEnSegundos % 60;

        // Devolver el tiempo en formato "00:00:00"
        return string.Format("{0:D2}:{1:D2}:{2:D2}", horas, minutos, segundos);
    }
}
