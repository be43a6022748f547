/*
 * Maps a sharing role to the client Role, where any value other than Edit, including undefined
 * values, becomes View.
 */
using Microsoft.SharePoint.Client.Sharing;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public static class DocSharePointSharingRoleExtensions
    {
        internal static Role ToRole(this DocSharePointSharingRole ax)
        {
            switch (ax)
            {
                case DocSharePointSharingRole.Edit:
                    return Role.Edit;
                case DocSharePointSharingRole.View:
                default:
                    return Role.View;
            }
        }
    }
}
