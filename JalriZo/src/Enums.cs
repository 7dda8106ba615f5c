/*
 * The request kinds that Helper/Service sends, the status of a reply in ResponseModel, and the way
 * a one-time code reaches the user in TokenModel.
 */
namespace JalriZo
{
    public enum RequestTypeEnum
    {
        POST,
        GET
    }

    public enum ResponseStatusEnum
    {
        Success,
        Error
    }

    public enum OtpMethodEnum
    {
        SMS,
        DGPass
    }
}
