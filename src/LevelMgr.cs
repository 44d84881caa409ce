using System.Collections.Generic;
using System.IO;

/// <summary>
/// The level packs, read from packs.txt (shipped in the assembly): one line a pack, its level
/// count.
/// </summary>
public class LevelMgr
{
    public class Pack
    {
        public int levelCount;
    }

    public List<Pack> packs = new List<Pack>();

    public LevelMgr()
    {
        using (StreamReader reader = new StreamReader(typeof(LevelMgr).Assembly.GetManifestResourceStream("packs.txt")))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                    packs.Add(new Pack { levelCount = int.Parse(line) });
            }
        }
    }
}
