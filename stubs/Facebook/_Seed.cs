// SEED (temporary): throwaway signatures to be replaced by the real stand-in and then deleted.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
    public enum OGActionType { Send, AskFor }
    public delegate void FacebookDelegate(FBResult result);
}
public class FBResult
{
    public string Error { get { throw null; } }
    public string Text { get { throw null; } }
}
public sealed class FB
{
    public static bool IsLoggedIn { get { throw null; } }
    public static string UserId { get { throw null; } }
    public static string AccessToken { get { throw null; } }
    public static DateTime AccessTokenExpiresAt { get { throw null; } }
    public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null) { }
}


