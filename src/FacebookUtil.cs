/*
 * Static helpers that read Facebook responses decoded by MiniJSON, where objects become
 * Dictionary<string, object> and arrays become List<object>. The typed user accessors all go
 * through UserValue, which yields null for a missing key. The Deserialize methods parse a raw JSON
 * string, pull out one member and fall back to an empty collection when it is absent.
 * GetPictureURL only builds a relative picture path.
 */
using Facebook;
using Facebook.MiniJSON;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class FacebookUtil : ScriptableObject
{

    public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        string url = string.Format("/{0}/picture", facebookID);
        // Each optional size or type adds one query pair. For example, id "123" with width 50
        // gives "/123/picture?g&width=50", and no options give "/123/picture".
        string query = width != null ? "&width=" + width.ToString() : "";
        query += height != null ? "&height=" + height.ToString() : "";
        query += type != null ? "&type=" + type : "";
        if (query != "") url += "?g" + query;
        return url;
    }

    public static Dictionary<string, string> RandomFriend(List<object> friends)
    {
        // The integer Random.Range excludes its upper bound, so any index it returns is valid; an
        // empty list makes friends[0] throw.
        Dictionary<string, object> friend = (Dictionary<string, object>)(friends[Random.Range(0, friends.Count)]);
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["id"] = (string)friend["id"];
        dict["first_name"] = (string)friend["first_name"];
        return dict;
    }

    public static string UserId(object fbUser)
    {
        return (string)UserValue(fbUser, "id");
    }

    public static bool Installed(object fbUser)
    {
        object iVal = UserValue(fbUser, "installed");
        // A missing key counts as not installed; a present value that is not a bool makes the cast
        // throw.
        if (iVal == null)
            return false;
        else
            return (bool)iVal;
    }

    public static string FirstName(object fbUser)
    {
        return (string)UserValue(fbUser, "first_name");
    }

    public static string LastName(object fbUser)
    {
        return (string)UserValue(fbUser, "last_name");
    }


    public static object UserValue(object fbUser, string valueKey)
    {
        // fbUser must be a Dictionary<string, object>, or the cast throws.
        return UserValue((Dictionary<string, object>)fbUser, valueKey);
    }

    public static object UserValue(Dictionary<string,object> responseObject, string valueKey)
    {
        object valObject=null;

        if (responseObject.TryGetValue(valueKey, out valObject))
            return valObject;
        else
            return null;
    }

    public static Dictionary<string, string> DeserializeJSONProfile(string response, string[] fields)
    {
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        object fieldValue;
        Dictionary<string, string> profile = new Dictionary<string, string>();
        foreach (string field in fields)
        {
            // Missing fields are left out of the profile. For example, fields id and email against
            // {"id":"7"} give only id.
            fieldValue = (string)UserValue(responseObject, field);
            if (fieldValue!= null)
            {
                profile[field] = (string)fieldValue;
            }
        }
        return profile;
    }

    public static List<object> DeserializeScores(string response)
    {
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        object scoresData;
        List<object> scoresList = new List<object>();
        if (responseObject.TryGetValue("data", out scoresData))
        {
            scoresList = (List<object>)scoresData;
        }
        return scoresList;
    }

    public static List<object> DeserializeJSONFriends(string response)
    {
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        object friendsData;
        List<object> friendsList = new List<object>();
        if (responseObject.TryGetValue("friends", out friendsData))
        {
            // Expects friends to be an object that holds a data array; a missing friends key gives
            // an empty list.
            friendsList = (List<object>)(((Dictionary<string, object>)(friendsData))["data"]);
        }
        return friendsList;
    }
}
