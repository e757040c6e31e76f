using SharedLibrary.vsnetwork;
using Vintagestory.API.Client;

namespace hudclock.src.busineslogic {
    /// <summary>
    /// Holds the two channels to the server addon: requests go out on one, answers come back on
    /// the other. The addon registers the same channel names.
    /// </summary>
    public class MessangerUnit {
        public const string REQUEST_CHANNEL = "hudclock.claiminfo.request";
        public const string RESPONSE_CHANNEL = "hudclock.claiminfo.response";
        private static MessangerUnit instance;

        public IClientNetworkChannel RequestChannel { get; private set; }
        public IClientNetworkChannel ResponseChannel { get; private set; }

        public static MessangerUnit GetInstance() {
            if (instance == null) {
                instance = new MessangerUnit();
            }
            return instance;
        }

        public static void Dispose() {
            instance = null;
        }

        public void RegisterChannels(ICoreClientAPI capi) {
            RequestChannel = capi.Network.RegisterChannel(REQUEST_CHANNEL).RegisterMessageType(typeof(ClaimInfoData));
            ResponseChannel = capi.Network.RegisterChannel(RESPONSE_CHANNEL).RegisterMessageType(typeof(ClaimInfoData));
        }
    }
}
