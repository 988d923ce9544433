// Stand-in for the custom-atlas loader helper: registers the element names of an atlas sheet with Futile.
using System.IO;
using System.Text.Json;

namespace PastebinMachine
{
    public static class CustomAtlases
    {
        // Sheet format: JSON { "frames": { "ELEMENT.png": { ... }, ... } }; each frame key minus ".png" is an element name.
        public static void FetchAtlas(string dir, string name)
        {
            using JsonDocument sheet = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, name + ".txt")));
            foreach (JsonProperty frame in sheet.RootElement.GetProperty("frames").EnumerateObject())
            {
                string element = frame.Name.EndsWith(".png") ? frame.Name.Substring(0, frame.Name.Length - 4) : frame.Name;
                Futile.atlasManager.AddElement(element);
            }
        }
    }
}
