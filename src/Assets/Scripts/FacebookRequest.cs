using Facebook;

// An app request that a friend sent to the player (a spin or a life, sent or asked for).
public class FacebookRequest
{
	public string requestID;
	public string senderID;
	public string senderName;
	public string objectID;

	public FacebookRequest(string requestID, string senderID, string senderName, string objectID)
	{
		this.requestID = requestID;
		this.senderID = senderID;
		this.senderName = senderName;
		this.objectID = objectID;
	}

	// Removes the request from Facebook once it has been used.
	public void DeleteRequest()
	{
		FB.API(requestID, HttpMethod.DELETE, delegate(FBResult result)
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				UnityEngine.Debug.Log("Facebook request " + requestID + ": " + result.Error);
			}
		});
	}
}
