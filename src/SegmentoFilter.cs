using System;
using System.Collections.Generic;
using System.Linq;

namespace Sources.Scripts
{
    public static class SegmentoFilter
    {
        /// <summary>
        /// The segments whose description or related items contain texto, ignoring case, in the
        /// list's order.
        /// </summary>
        public static List<Segmento> FiltrarPorCoincidencia(List<Segmento> segmentos, string texto)
        {
            return segmentos.Where(segmento =>
                segmento.getDescripcion().Contains(texto, StringComparison.OrdinalIgnoreCase) ||
                segmento.getCorrelatividades().Contains(texto, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }
}
