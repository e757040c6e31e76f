using ProtoBuf;
using Vintagestory.API.MathTools;

namespace SharedLibrary.vsnetwork {
    /// <summary>
    /// The request carries the block asked about, the response also who claimed it. ClaimedBy
    /// defaults to "" because protobuf-net sends no null string, and "" means unclaimed.
    /// </summary>
    [ProtoContract]
    public class ClaimInfoData {
        [ProtoMember(1)]
        public BlockPos RequesteBlockPos { get; set; }

        [ProtoMember(2)]
        public string ClaimedBy { get; set; } = "";
    }
}
