using System.Collections.Generic;
using System.Linq;

namespace Sources
{
    /// <summary>
    /// The segments of the open video, in the order they were added.
    /// </summary>
    public class SegmentoRepository
    {
        private List<Segmento> segmentos = new List<Segmento>();

        // A new segment takes the id after the highest one held, so ids stay unique after a load.
        public void saveSegmento(Segmento segmento)
        {
            segmento.id = segmentos.Count == 0 ? 1 : segmentos.Max(s => s.getId()) + 1;
            segmentos.Add(segmento);
        }

        // A loaded list is appended as it is, ids kept.
        public void saveSegmento(List<Segmento> segmentoList)
        {
            segmentos.AddRange(segmentoList);
        }

        public List<Segmento> getSegmentos()
        {
            return segmentos;
        }
    }
}
