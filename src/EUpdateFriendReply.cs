public enum EUpdateFriendReply
{
    E_UPDATE_FRIEND_ADDED = 1,  // 0 is the pending reply of AddFriendFromUsername
    E_UPDATE_FRIEND_REMOVED,
    E_UPDATE_FRIEND_NOT_FOUND,
    E_UPDATE_FRIEND_DUPLICATE,
    E_UPDATE_FRIEND_FAILED,
}
