/*
 * Where a contact relationship stands between the user and a friend: the invitation sent
 * (SendRequest, acknowledged by the server as SendRequestAck) or received (ReceiveRequest), the
 * user's answers (AddAccepted, AddIgnored, SendRejection), the friend's rejection
 * (ReceiveRejection), and removal by the user (Deleted) or by the friend (FriendDeleted).
 */
namespace FreeBusyLib.Data
{
    public enum RelationshipStatus
    {
        Normal,
        SendRequest,
        SendRequestAck,
        ReceiveRequest,
        AddAccepted,
        AddIgnored,
        SendRejection,
        ReceiveRejection,
        Deleted,
        FriendDeleted
    }
}
