// Stand-in of the game's common API, written from what the mod calls: the game itself is not on these machines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using ProtoBuf;
using Vintagestory.API.Client;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.MathTools;

namespace Vintagestory.API.Common {
    public enum EnumHandling { PassThrough, PreventDefault }
    public enum EnumSeason { Spring, Summer, Fall, Winter }

    public abstract class ModSystem {
        public virtual void StartClientSide(ICoreClientAPI api) { }
    }

    public class ModLoader {
        public List<ModSystem> Systems = new List<ModSystem>();
        public T GetModSystem<T>() where T : ModSystem => Systems.OfType<T>().FirstOrDefault();
    }

    public interface IGameCalendar {
        double TotalDays { get; }
        float HourOfDay { get; }
        string PrettyDate();
        EnumSeason GetSeason(BlockPos pos);
    }

    /// <summary>Twelve months of DaysPerMonth days; the host sets and advances TotalDays.</summary>
    public class GameCalendar : IGameCalendar {
        public int DaysPerMonth = 30;
        public double TotalDays { get; set; }
        public float HourOfDay => (float)(TotalDays % 1 * 24);
        private int Month => (int)(TotalDays / DaysPerMonth) % 12;
        public string PrettyDate() => string.Format(CultureInfo.InvariantCulture, "{0}. {1}, Year {2}, {3:hh\\:mm}",
            (int)(TotalDays % DaysPerMonth) + 1, CultureInfo.InvariantCulture.DateTimeFormat.MonthNames[Month],
            (int)(TotalDays / DaysPerMonth / 12) + 1, TimeSpan.FromMinutes(Math.Round(HourOfDay * 60)));
        // March to May is spring, June to August summer, September to November fall, the rest winter.
        public EnumSeason GetSeason(BlockPos pos) => (EnumSeason)((Month + 10) % 12 / 3);
    }

    public class Block { }
    public class ClimateCondition { public float Temperature; }

    public class BlockAccessor {
        public float Temperature;
        /// <summary>
        /// Every position gets the same temperature, the one the host set; the game computes
        /// climate per position.
        /// </summary>
        public ClimateCondition GetClimateAt(BlockPos pos) => new ClimateCondition { Temperature = Temperature };

        /// <summary>Visits every block from start to end until the handler returns false.</summary>
        public void SearchBlocks(BlockPos start, BlockPos end, Func<Block, BlockPos, bool> onBlock) {
            for (int x = start.X; x <= end.X; x++)
                for (int y = start.Y; y <= end.Y; y++)
                    for (int z = start.Z; z <= end.Z; z++)
                        if (!onBlock(new Block(), new BlockPos(x, y, z))) return;
        }
    }

    public class Logger {
        public List<string> Lines = new List<string>();
        private void Log(string level, string message) {
            Lines.Add(level + ": " + message);
            Console.WriteLine("[" + level + "] " + message);
        }
        public void Event(string message) => Log("Event", message);
        public void Warning(string message) => Log("Warning", message);
        public void VerboseDebug(string message) => Log("VerboseDebug", message);
    }
}

namespace Vintagestory.API.Common.Entities {
    public class EntityPos {
        public double X, Y, Z;
        public BlockPos AsBlockPos => new BlockPos((int)Math.Floor(X), (int)Math.Floor(Y), (int)Math.Floor(Z));
    }

    public class Entity { public EntityPos Pos = new EntityPos(); }
}

namespace Vintagestory.API.MathTools {
    [ProtoContract]
    public class BlockPos {
        [ProtoMember(1)] public int X;
        [ProtoMember(2)] public int Y;
        [ProtoMember(3)] public int Z;
        public BlockPos() { }
        public BlockPos(int x, int y, int z) { X = x; Y = y; Z = z; }
    }
}

namespace Vintagestory.API.Config {
    /// <summary>Texts of every assets/&lt;domain&gt;/lang/en.json of the loaded mods, keyed "&lt;domain&gt;:&lt;key&gt;".</summary>
    public static class Lang {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static void Load(string modFolder) {
            // Only en.json files are read, whereas the game loads the language the player chose.
            foreach (var file in Directory.GetFiles(Path.Combine(modFolder, "assets"), "en.json", SearchOption.AllDirectories)) {
                string domain = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(file)));
                foreach (var entry in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
                    texts[domain + ":" + entry.Key] = entry.Value;
            }
        }

        public static string Get(string key, params object[] args) => texts.TryGetValue(key, out var text) ? string.Format(text, args) : key;
    }
}

namespace Vintagestory.API.Server {
    public interface ICoreServerAPI { }
}

namespace Vintagestory.GameContent {
    using Vintagestory.API.Common;

    public class TemporalStormRunTimeData {
        public bool nowStormActive;
        public double nextStormTotalDays;
    }

    public class SystemTemporalStability : ModSystem {
        public TemporalStormRunTimeData StormData = new TemporalStormRunTimeData();
    }
}

namespace Cairo {
    public class Context { }
    public class ImageSurface { }
}
