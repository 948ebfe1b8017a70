using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Sources.Scripts
{
    /// <summary>
    /// Keeps each video's segments in the JSON file named after it.
    /// </summary>
    public class JsonSaver
    {
        public void SaveToJson(List<Segmento> segmentos, string jsonAsociado)
        {
            File.WriteAllText(jsonAsociado, JsonConvert.SerializeObject(segmentos, Formatting.Indented));
        }

        // A file that does not exist yet is a video that nobody has segmented.
        public List<Segmento> LoadFromJson(string jsonAsociado)
        {
            if (!File.Exists(jsonAsociado))
            {
                return new List<Segmento>();
            }
            return JsonConvert.DeserializeObject<List<Segmento>>(File.ReadAllText(jsonAsociado));
        }
    }
}
