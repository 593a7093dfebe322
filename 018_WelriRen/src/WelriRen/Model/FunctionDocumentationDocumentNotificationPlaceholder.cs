/*
 * Names the placeholders of a FunctionDocumentationDocument notification, numbered consecutively
 * from 0 to 12.
 */
namespace WelriRen.Model
{
    public enum FunctionDocumentationDocumentNotificationPlaceholder
    {
        Id = 0,
        Number = 1,
        Language = 2,
        Status = 3,
        Type = 4,
        Version = 5,
        ReleaseComment = 6,
        CreatedDate = 7,
        CreatedBy = 8,
        ModifiedBy = 9,
        ModifiedDate = 10,
        ReleaseDate = 11,
        ReleasedBy = 12
    }
}
