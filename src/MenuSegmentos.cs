using System.Collections.Generic;
using Sources;
using UnityEngine;

/// <summary>
/// The segment cards on screen, in the order they were placed.
/// </summary>
public class MenuSegmentos : MonoBehaviour
{
    private List<GameObject> segmentos = new List<GameObject>();

    public List<GameObject> getSegmentos()
    {
        return segmentos;
    }

    public void setSegmentos(GameObject segmento)
    {
        segmentos.Add(segmento);
    }

    public void removePrefab(Segmento segmento)
    {
        segmentos.Remove(segmento.getPrefab());
    }
}
