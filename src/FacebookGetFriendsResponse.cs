/*
 * Holds the friend entries decoded from a Facebook /me/friends reply.
 */
using System.Collections.Generic;

public class FacebookGetFriendsResponse {
    public List<FacebookUser> data = new List<FacebookUser>();
}
