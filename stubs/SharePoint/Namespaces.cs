// Replacement for the SharePoint client object model (CSOM): the sharing roles.
namespace Microsoft.SharePoint.Client.Sharing
{
    public enum Role
    {
        None,
        View,
        Edit,
        Owner
    }
}

// Replacement for the SharePoint client object model (CSOM): resolving people. Everyone whose name is
// given resolves; the site keeps the ones it has met (EnsureUser) with their ids.
namespace Microsoft.SharePoint.Client.Utilities
{
    using System;

    [Flags]
    public enum PrincipalType
    {
        None = 0,
        User = 1,
        DistributionList = 2,
        SecurityGroup = 4,
        SharePointGroup = 8,
        All = 15
    }

    [Flags]
    public enum PrincipalSource
    {
        None = 0,
        UserInfoList = 1,
        Windows = 2,
        MembershipProvider = 4,
        RoleProvider = 8,
        All = 15
    }

    public class PrincipalInfo
    {
        public int PrincipalId { get; internal set; }
        public PrincipalType PrincipalType { get; internal set; }
        public string LoginName { get; internal set; }
        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
    }

    public static class Utility
    {
        /// <summary>A person the site knows keeps its id; anyone else resolves with id -1.</summary>
        public static ClientResult<PrincipalInfo> ResolvePrincipal(ClientRuntimeContext context, Web web, string input, PrincipalType scopes,
            PrincipalSource sources, object usersContainer, bool inputIsEmailOnly)
        {
            var result = new ClientResult<PrincipalInfo>();
            context.Enqueue(() =>
            {
                if (string.IsNullOrWhiteSpace(input) || !scopes.HasFlag(PrincipalType.User))
                    return;
                int id = context.Site.Update(s => s.Users.TryGetValue(input.ToLowerInvariant(), out int known) ? known : -1);
                result.Value = new PrincipalInfo
                {
                    PrincipalId = id, PrincipalType = PrincipalType.User, LoginName = input, DisplayName = input,
                    Email = input.Contains("@") ? input : null
                };
            });
            return result;
        }
    }
}
