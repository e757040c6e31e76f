// Stand-in of the game's client API, written from what the mod calls: the game itself is not on these machines.
// ClientApi is the stand-in game a host (example/, tests/) sets up, starts mods in and plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ProtoBuf;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.Config;
using Vintagestory.GameContent;

namespace Vintagestory.API.Client {
    public interface ICoreClientAPI {
        ClientEventAPI Event { get; }
        ClientWorld World { get; }
        InputAPI Input { get; }
        GuiAPI Gui { get; }
        AssetManager Assets { get; }
        NetworkAPI Network { get; }
        ModLoader ModLoader { get; }
        Logger Logger { get; }
        bool IsSinglePlayer { get; }
        T LoadModConfig<T>(string filename);
        void StoreModConfig<T>(T config, string filename);
    }

    public class ClientApi : ICoreClientAPI {
        private static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private readonly string configFolder;

        /// <param name="modFolder">the installed mod: its assets and lang files</param>
        /// <param name="configFolder">where mod configs are stored</param>
        public ClientApi(string modFolder, string configFolder) {
            this.configFolder = configFolder;
            Directory.CreateDirectory(configFolder);
            Lang.Load(modFolder);
            Assets = new AssetManager(modFolder);
            Network.Peer = Server;
            Server.Peer = Network;
            // Storm data on this system changes only when the host sets it, whereas the game
            // schedules and starts temporal storms itself.
            ModLoader.Systems.Add(new SystemTemporalStability());
        }

        public ClientEventAPI Event { get; } = new ClientEventAPI();
        public ClientWorld World { get; } = new ClientWorld();
        public InputAPI Input { get; } = new InputAPI();
        public GuiAPI Gui { get; } = new GuiAPI();
        public AssetManager Assets { get; }
        public NetworkAPI Network { get; } = new NetworkAPI();
        /// <summary>The server's side of the network.</summary>
        public NetworkAPI Server { get; } = new NetworkAPI();
        public ModLoader ModLoader { get; } = new ModLoader();
        public Logger Logger => World.Logger;
        public bool IsSinglePlayer { get; set; } = true;

        public T LoadModConfig<T>(string filename) {
            string path = Path.Combine(configFolder, filename);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), json) : default;
        }

        public void StoreModConfig<T>(T config, string filename) => File.WriteAllText(Path.Combine(configFolder, filename), JsonSerializer.Serialize(config, json));

        /// <summary>Advances game time in 50 ms steps, one game minute a second, running the due tick listeners.</summary>
        public void AdvanceTime(int milliseconds) {
            for (; milliseconds > 0; milliseconds -= 50) {
                World.Calendar?.TotalDays += 50 * 60 / 86400000.0;
                Event.Tick(50);
            }
        }
    }

    public delegate bool IsPlayerReadyDelegate(ref EnumHandling handling);

    public class ClientEventAPI {
        private readonly List<(Action<float> handler, int interval, int[] elapsed)> listeners = new List<(Action<float>, int, int[])>();
        public event IsPlayerReadyDelegate IsPlayerReady;
        public event Action LeaveWorld;
        public event Action LeftWorld;

        public long RegisterGameTickListener(Action<float> onGameTick, int millisecondInterval) {
            listeners.Add((onGameTick, millisecondInterval, new int[1]));
            return listeners.Count;
        }

        internal void Tick(int milliseconds) {
            foreach (var (handler, interval, elapsed) in listeners.ToArray()) {
                if ((elapsed[0] += milliseconds) < interval) continue;
                handler(elapsed[0] / 1000f);
                elapsed[0] = 0;
            }
        }

        public void FirePlayerReady() {
            EnumHandling handling = EnumHandling.PassThrough;
            IsPlayerReady?.Invoke(ref handling);
        }

        public void FireLeaveWorld() {
            LeaveWorld?.Invoke();
            LeftWorld?.Invoke();
        }
    }

    public interface IClientPlayer {
        Entity Entity { get; }
    }

    public class ClientPlayer : IClientPlayer {
        public Entity Entity { get; } = new Entity();
    }

    public class ClientWorld {
        public Logger Logger { get; } = new Logger();
        public GameCalendar Calendar { get; set; } = new GameCalendar();
        public IClientPlayer Player { get; set; } = new ClientPlayer();
        public IClientPlayer[] AllOnlinePlayers { get; set; } = new IClientPlayer[0];
        public BlockAccessor BlockAccessor { get; } = new BlockAccessor();
    }

    /// <summary>
    /// Only letters exist here, numbered from 0. The game's GlKeys holds many more keys, so key
    /// codes stored in configs under this stub differ from the game's.
    /// </summary>
    public enum GlKeys { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }
    public enum HotkeyType { GUIOrOtherControls }

    public record KeyCombination {
        public int KeyCode;
        public bool Alt, Ctrl, Shift;
    }

    public class HotKey {
        public string Code, Name;
        public KeyCombination CurrentMapping;
        public Func<KeyCombination, bool> Handler;
    }

    public class InputAPI {
        public List<HotKey> HotKeys = new List<HotKey>();

        public void RegisterHotKey(string code, string name, GlKeys key, HotkeyType type, bool altPressed = false, bool ctrlPressed = false, bool shiftPressed = false) {
            HotKeys.Add(new HotKey { Code = code, Name = name, CurrentMapping = new KeyCombination { KeyCode = (int)key, Alt = altPressed, Ctrl = ctrlPressed, Shift = shiftPressed } });
        }

        public void SetHotKeyHandler(string code, Func<KeyCombination, bool> handler) => GetHotKeyByCode(code).Handler = handler;
        public HotKey GetHotKeyByCode(string code) => HotKeys.Find(hotKey => hotKey.Code == code);

        /// <summary>The player presses a key combination: the handler of each hotkey mapped to it runs.</summary>
        public void Press(KeyCombination keys) {
            foreach (var hotKey in HotKeys.ToArray())
                if (hotKey.CurrentMapping == keys) hotKey.Handler?.Invoke(keys);
        }
    }

    public class AssetManager {
        private readonly string modFolder;
        public AssetManager(string modFolder) { this.modFolder = modFolder; }

        /// <summary>"domain:path" is the file assets/domain/path (lowercased) of the mod folder; a missing one throws.</summary>
        public Asset Get(string location) {
            string[] parts = location.Split(':');
            return new Asset { Data = File.ReadAllBytes(Path.Combine(modFolder, "assets", parts[0], parts[1].ToLowerInvariant())) };
        }
    }

    public class Asset {
        public byte[] Data;
        /// <summary>
        /// Keeps the file's raw bytes undecoded, while the game decodes the image into a bitmap.
        /// </summary>
        public BitmapExternal ToBitmap(ICoreClientAPI capi) => new BitmapExternal { bmp = Data };
    }

    public class BitmapExternal : IDisposable {
        public byte[] bmp;
        public void Dispose() => bmp = null;
    }

    public interface IClientNetworkChannel {
        bool Connected { get; }
        IClientNetworkChannel RegisterMessageType(Type type);
        IClientNetworkChannel SetMessageHandler<T>(Action<T> handler);
        void SendPacket<T>(T message);
    }

    /// <summary>One side of the network; Peer is the other side (client or stand-in server).</summary>
    public class NetworkAPI {
        public NetworkAPI Peer;
        public Dictionary<string, NetworkChannel> Channels = new Dictionary<string, NetworkChannel>();
        public IClientNetworkChannel RegisterChannel(string name) => Channels[name] = new NetworkChannel(name, this);
    }

    /// <summary>Packets pass through protobuf-net to the channel of the same name on the other side.</summary>
    public class NetworkChannel : IClientNetworkChannel {
        private readonly string name;
        private readonly NetworkAPI network;
        private readonly HashSet<Type> messageTypes = new HashSet<Type>();
        private readonly Dictionary<Type, Action<byte[]>> handlers = new Dictionary<Type, Action<byte[]>>();

        public NetworkChannel(string name, NetworkAPI network) { this.name = name; this.network = network; }

        public bool Connected => network.Peer.Channels.ContainsKey(name);

        public IClientNetworkChannel RegisterMessageType(Type type) {
            messageTypes.Add(type);
            return this;
        }

        public IClientNetworkChannel SetMessageHandler<T>(Action<T> handler) {
            handlers[typeof(T)] = data => handler(Serializer.Deserialize<T>(new MemoryStream(data)));
            return this;
        }

        /// <summary>
        /// The peer channel's handler runs inside this call, before it returns. The game instead
        /// sends the packet over the network and handles it later, so a response can arrive here
        /// sooner than in play.
        /// </summary>
        public void SendPacket<T>(T message) {
            if (!messageTypes.Contains(typeof(T)) || !Connected) throw new InvalidOperationException("Cannot send " + typeof(T).Name + " on " + name);
            var stream = new MemoryStream();
            Serializer.Serialize(stream, message);
            network.Peer.Channels[name].handlers[typeof(T)](stream.ToArray());
        }
    }
}
