using UnityEngine;
using UnityEngine.UI;

namespace Sources
{
    /// <summary>
    /// One marked part of a video. The public fields are what is saved as JSON; the card's button
    /// and object belong to the scene and are not saved.
    /// </summary>
    public class Segmento
    {
        public int id;
        public string descripcion;
        public string autor;
        public float inicioSegmento;
        public float finSegmento;
        public string correlatividades;

        private Button boton;
        private GameObject prefab;

        public Segmento(string descripcion, string autor, float inicio, float fin, string correlatividad)
        {
            this.descripcion = descripcion;
            this.autor = autor;
            this.inicioSegmento = inicio;
            this.finSegmento = fin;
            this.correlatividades = correlatividad;
        }

        public int getId()
        {
            return id;
        }

        public string getDescripcion()
        {
            return descripcion;
        }

        public float getInicio()
        {
            return inicioSegmento;
        }

        public float getFin()
        {
            return finSegmento;
        }

        public string getCorrelatividades()
        {
            return correlatividades;
        }

        public void setDescripcion(string descripcion)
        {
            this.descripcion = descripcion;
        }

        public void setCorrelatividades(string correlatividades)
        {
            this.correlatividades = correlatividades;
        }

        public void setFin(float fin)
        {
            this.finSegmento = fin;
        }

        public void asignarBoton(Button boton)
        {
            this.boton = boton;
        }

        public Button getBoton()
        {
            return boton;
        }

        public void asignarPrefab(GameObject prefab)
        {
            this.prefab = prefab;
        }

        public GameObject getPrefab()
        {
            return prefab;
        }

        // The card is destroyed but still referenced, so menuSegmentos.removePrefab can find it.
        public void eliminarSegmento()
        {
            Object.Destroy(prefab);
        }
    }
}
