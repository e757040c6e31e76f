// Stand-in of the mod's server addon (not on these machines): keeps land claims and answers each
// ClaimInfoData request with the owner of the claim holding that block, or "".
// Compiled into example/ and tests/, which reference the mod.
using System.Collections.Generic;
using hudclock.src.busineslogic;
using SharedLibrary.vsnetwork;
using Vintagestory.API.Client;
using Vintagestory.API.MathTools;

public class ClaimServerAddon {
    public List<(string owner, BlockPos start, BlockPos end)> Claims = new List<(string, BlockPos, BlockPos)>();

    public ClaimServerAddon(NetworkAPI server) {
        var response = server.RegisterChannel(MessangerUnit.RESPONSE_CHANNEL).RegisterMessageType(typeof(ClaimInfoData));
        server.RegisterChannel(MessangerUnit.REQUEST_CHANNEL).RegisterMessageType(typeof(ClaimInfoData))
            .SetMessageHandler((ClaimInfoData request) => response.SendPacket(new ClaimInfoData {
                RequesteBlockPos = request.RequesteBlockPos, ClaimedBy = OwnerAt(request.RequesteBlockPos) }));
    }

    private string OwnerAt(BlockPos pos) {
        foreach (var (owner, start, end) in Claims)
            if (start.X <= pos.X && pos.X <= end.X && start.Y <= pos.Y && pos.Y <= end.Y && start.Z <= pos.Z && pos.Z <= end.Z) return owner;
        return "";
    }
}
