/*
 * Stand-in of the cloud's SignalR hub /hubs/shell: a connection that brings a token issued by
 * /v1/auth/token joins its tenant's group, to which the stand-in sends ReportStateChanged when a
 * PDF is ready.
 */
using Microsoft.AspNetCore.SignalR;

namespace SelmeroApi;

public class ShellHub : Hub
{
    private readonly CloudData data;

    public ShellHub(CloudData data) => this.data = data;

    public override async Task OnConnectedAsync()
    {
        var request = Context.GetHttpContext()!.Request;
        var token = request.Query["access_token"].ToString();
        var tenant = data.TenantOf(token.Length > 0 ? token : request.Headers.Authorization.ToString());
        if (tenant == null)
        {
            Context.Abort();
            return;
        }

        await Groups.AddToGroupAsync(Context.ConnectionId, tenant.Id.ToString());
    }
}
