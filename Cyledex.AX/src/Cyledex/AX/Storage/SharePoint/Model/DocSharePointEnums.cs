namespace Cyledex.AX.Storage.SharePoint.Model
{
    public enum DocSharePointErrorType
    {
        GenericError,
        UnauthorizedAccess
    }

    public enum DocSharePointListItemType
    {
        Folder,
        File
    }

    public enum DocSharePointListRetrievalOptions
    {
        DocumentLibrary,
        PictureLibrary
    }

    public enum DocSharePointListSearchField
    {
        Title
    }

    public enum DocSharePointQueryFieldCompareType
    {
        Equals,
        StartsWith,
        Contains
    }

    public enum DocSharePointSharingRole
    {
        View,
        Edit
    }

    public enum DocSharePointSiteRetrievalOptions
    {
        IncludeOneDriveSites,
        NoOneDriveSites,
        OneDriveSitesOnly
    }

    public enum DocSharePointSiteSearchField
    {
        Title,
        TitleOrDescription
    }

    public enum DocSharePointUserFieldSelectionMode
    {
        PeopleOnly,
        PeopleAndGroups,
        GroupsOnly
    }
}
