// Stand-in for the mod loader: the mod base class and the list of loaded mods the host fills.
using System.Collections.Generic;

namespace Partiality.Modloader
{
    public class PartialityMod
    {
        public string ModID;
        public string Version;
        public string author;

        public virtual void OnEnable()
        {
        }
    }

    public class ModManager
    {
        public List<PartialityMod> loadedMods = new List<PartialityMod>();
    }
}

namespace Partiality
{
    public class PartialityManager
    {
        public static PartialityManager Instance = new PartialityManager();

        public Modloader.ModManager modManager = new Modloader.ModManager();
    }
}
