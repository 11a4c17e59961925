/*
 * Talks to a results server through blocking HttpWebRequest calls and reduces every reply to one
 * of three strings. "result ok" means HTTP 200, "bad request" means any other status that still
 * arrives as a response, and "connection failed" means an exception was thrown. Query strings
 * append only non-empty parameters, and JSON bodies are concatenated from quoted keys and values
 * through the DictToJsonString overloads. ScoreRegister reads the config, team and total score
 * from GameManager.manager, adds a SHA-256 hash of those fields and posts them to /result.
 */
using System.Net;
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;


public class OnlineController
{
    /// <summary>
    /// Builds url/check?type=auth plus adminToken, contestId and leagueId, skipping empty ones, and
    /// returns GetRequest's status string.
    /// </summary>
    public string ConnectionTest(string url, string adminToken, string contestId, string leagueId) {
        string type = "/check?type=auth";
        url = url+type;
        if (adminToken.Length > 0) {
            url += "&adminToken="+adminToken;
        }
        if (contestId.Length > 0) {
            url += "&contestId="+contestId;
        }
        if (leagueId.Length > 0) {
            url += "&leagueId="+leagueId;
        }
        return GetRequest(url);
    }

    /// <summary>
    /// Same endpoint as ConnectionTest, but sends team credentials instead of the admin token; true
    /// only when the server answers 200.
    /// </summary>
    public bool AuthCheck(string url, string contestId, string leagueId, string teamId, string teamToken) {
        string type = "/check?type=auth";
        url = url+type;
        if (contestId.Length > 0) {
            url += "&contestId="+contestId;
        }
        if (leagueId.Length > 0) {
            url += "&leagueId="+leagueId;
        }
        if (teamId.Length > 0) {
            url += "&teamId="+teamId;
        }
        if (teamToken.Length > 0) {
            url += "&teamToken="+teamToken;
        }
        if (GetRequest(url) != "result ok") {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Builds a flat JSON object from the non-empty arguments; for example, contestId c and
    /// leagueId l alone give {"contestId":"c","leagueId":"l"}. The next flag puts a comma before
    /// every entry after the first, and all-empty arguments give {}.
    /// </summary>
    public string PostTest(string url, string adminToken, string contestId, string leagueId) {
        string type = "/result";
        url = url+type;
        bool next = false;
        string jsonData = "{";
        
        if (adminToken.Length > 0) {
            if (next) {
                jsonData += ",";
                next = false;
            }
            jsonData += DictToJsonString("adminToken", adminToken);
            next = true;
        }
        if (contestId.Length > 0) {
            if (next) {
                jsonData += ",";
                next = false;
            }
            jsonData += DictToJsonString("contestId", contestId);
            next = true;
        }
        if (leagueId.Length > 0) {
            if (next) {
                jsonData += ",";
                next = false;
            }
            jsonData += DictToJsonString("leagueId", leagueId);
            next = true;
        }
        jsonData += "}";

        Debug.Log("url: "+url);
        return PostRequest(url, jsonData);
    }

    /// <summary>
    /// The response body is never read; only the status code matters. GetResponse throws
    /// WebException for error statuses such as 404 or 500, so those reach the catch and return
    /// "connection failed", not "bad request".
    /// </summary>
    private string GetRequest(string url) {
        try {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "GET";
            using (HttpWebResponse response = (HttpWebResponse) request.GetResponse()) {
                using (var streamReader = new StreamReader(response.GetResponseStream())) {
                    Debug.Log("response.StatusCode: "+response.StatusCode);
                    if (response.StatusCode == HttpStatusCode.OK) {
                        return "result ok";
                    }
                    return "bad request";
                }
            }
        } catch (Exception e) {
            Debug.Log(e);
            
        }
        return "connection failed";
    }

    /// <summary>
    /// Writes the body and closes the writer, which closes the request stream, before GetResponse
    /// is called. Status handling is the same as in GetRequest.
    /// </summary>
    private string PostRequest(string url, string data) {
        try {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "POST";
            using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream())) {
                streamWriter.Write(data);
                streamWriter.Flush();
                streamWriter.Close();
                using (HttpWebResponse response = (HttpWebResponse) request.GetResponse()) {
                    using (var streamReader = new StreamReader(response.GetResponseStream())) {
                        Debug.Log("response.StatusCode: "+response.StatusCode);
                        if (response.StatusCode == HttpStatusCode.OK) {
                            return "result ok";
                        }
                        return "bad request";
                    }
                }
            }
        } catch (Exception e) {
            Debug.Log(e);            
        }
        return "connection failed";
    }

    /// <summary>
    /// Key-only form: emits just the quoted key, which ScoreRegister follows with ':' to open the
    /// nested array.
    /// </summary>
    private string DictToJsonString(string key) {
        string jsonStr = "\"" + key + "\"";
        Debug.Log("jsonStr(string, string): "+jsonStr);
        return jsonStr;
    }

    /// <summary>
    /// Quotes the value; the int overload below writes the number bare.
    /// </summary>
    private string DictToJsonString(string key, string value) {
        string jsonStr = "\"" + key + "\":\"" + value + "\"";
        return jsonStr;
    }

    private string DictToJsonString(string key, int value) {
        string jsonStr = "\"" + key + "\":" + value;
        Debug.Log("jsonStr(string, int): "+jsonStr);
        return jsonStr;
    }

    /// <summary>
    /// Lowercase hex SHA-256 of the UTF-8 bytes, 64 characters long; the input is logged first.
    /// </summary>
    public string CreateHash(string str) {
        Debug.Log("CreateHash: "+str);

        SHA256CryptoServiceProvider provider = new SHA256CryptoServiceProvider();
        var sourceBytes = Encoding.UTF8.GetBytes(str);
        string hashedStr = BitConverter.ToString(provider.ComputeHash(sourceBytes)).Replace("-", "").ToLowerInvariant().Trim();
        
        return hashedStr;
    }
    
    public string CreateHash(string contestId, string leagueId, string teamId, string teamToken, int point) {
        // The hash input joins the fields with commas and brackets, trailing comma included; for
        // example, c, l, t, k and 96 give c,l,[t,k,96],. Any change to this layout changes the
        // hash.
        string encStr = contestId+","+leagueId+",["+teamId+","+teamToken+","+point+"],";

        SHA256CryptoServiceProvider provider = new SHA256CryptoServiceProvider();
        var sourceBytes = Encoding.UTF8.GetBytes(encStr);
        string hashedStr = BitConverter.ToString(provider.ComputeHash(sourceBytes)).Replace("-", "").ToLowerInvariant().Trim();
        
        return hashedStr;
    }

    public string ScoreRegister() {
        string type = "/result";
        // config.apiUrl stays empty unless LoadConfig found online mode on.
        string url = GameManager.manager.config.apiUrl+type;
        string contestId = GameManager.manager.config.contestId;
        string leagueId = GameManager.manager.config.leagueId;
        string teamId = GameManager.manager.team.teamId;
        string teamToken = GameManager.manager.team.teamToken;
        int point = GameManager.manager.GetCurrentScore();
        // Produces
        // {"contestId":..,"leagueId":..,"gameResult":[{"teamId":..,"teamToken":..,"point":N}],"hash":..};
        // point is the capped total from GetCurrentScore, the same value that is hashed below.
        string jsonData = "{"+ DictToJsonString("contestId", contestId)+ "," + 
                              DictToJsonString("leagueId", leagueId) + "," + 
                              DictToJsonString("gameResult") + ":[{" +
                                                      DictToJsonString("teamId", teamId) + "," +
                                                      DictToJsonString("teamToken", teamToken) + "," +
                                                      DictToJsonString("point", point) + "}],";
        jsonData += DictToJsonString("hash", CreateHash(contestId, leagueId, teamId, teamToken, point)) + "}";

        Debug.Log("url: "+url);
        return PostRequest(url, jsonData);
    }
}
