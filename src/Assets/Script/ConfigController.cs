/*
 * Reads a Base64, AES-encrypted, pipe-separated settings file into the shared GameManager config,
 * checks an optional date window, authenticates a team, and stores the chosen team with its stage
 * scores in an encrypted file under the user's application-data folder. Validate is the entry
 * point: it runs LoadConfig, which builds a new Config and, only in online mode, then calls
 * LoadTeamInfo. A team is authenticated either against a short built-in ID list or through
 * OnlineController. Decrypt and Encrypt use the same 128-bit ECB setup, so each reads what the
 * other writes. Authenticate and SaveTeamInfo read GameManager.manager state, so LoadConfig must
 * have run first.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;
using UnityEngine;

public class ConfigController
{
    private OnlineController onlineCtrl;

    /// <summary>
    /// Relative path, so it resolves against the process working directory; a missing file leaves
    /// every setting at its LoadConfig default.
    /// </summary>
    public const string configPath = "./Hit1Get4_Data/config.dat";
    private const string KEY = "01234567890123456789012345678901";

    private bool isLimited = false;
    private DateTime startDate;
    private DateTime endDate;

    /// <summary>
    /// The constructor always replaces this initial value, so team data lives in the per-user
    /// application-data folder rather than beside the executable.
    /// </summary>
    public string teamPath = "./Hit1Get4_Data/app.dat";
    /// <summary>
    /// Index 0 is never matched because Authenticate starts at 1; the matching index becomes the
    /// GameManager test level, and LaunchController treats 2 and 3 specially.
    /// </summary>
    private readonly string[] TESTIDTOKEN = { "", "ssafytest0507", "DisplayMode", "Tournament Table" };

    public ConfigController() {
        teamPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "app.dat");
    }

    /// <summary>
    /// Returns false only when a limit is active and the current time is before startDate or past
    /// the end of the endDate day; AddDays(1) lets an endDate at midnight cover that whole day.
    /// With no readable config, LoadConfig's defaults keep the limit on with past dates, so this
    /// returns false.
    /// </summary>
    public bool Validate() {
        LoadConfig();
        if (isLimited) {
            if (startDate > DateTime.Now || DateTime.Now > endDate.AddDays(1.0f)) {
                Debug.Log("DEBUG] Validation failed");
                return false;
            }
        }
        Debug.Log("[DEBUG] Validation passed:");
        return true;
    }

    /// <summary>
    /// Starts from defaults, overwrites them only when the decrypted text has at least 12
    /// pipe-separated fields, then replaces GameManager.manager.config as a whole. Field order:
    /// stage flag, difficulty, online flag, API URL, admin token, contest ID, two league IDs, NPC
    /// flag, limit flag, start date, end date.
    /// </summary>
    private void LoadConfig() {
        string encryptedValues = "";
        
        if (File.Exists(configPath)) {
            try {
                encryptedValues = File.ReadAllText(configPath);
            } catch (Exception e) {
                Debug.Log("Loading Config Failed: "+e);
            }
        }
        Debug.Log("Config Loaded: "+encryptedValues);        
        bool isStageOn = true;
        int difficulty = 0;
        bool isOnline = false;
        string apiUrl = "";
        string adminToken = "";
        string contestId = "";
        string leagueId = "";
        string leagueId2 = "";
        bool isNPC = true;
        // The limit is on by default with fixed past dates, so Validate fails unless the file
        // turns the limit off or supplies a current window.
        isLimited = true;
        startDate = DateTime.Parse("2000-01-01");
        endDate = DateTime.Parse("2000-01-01");

        string decryptedValues = "";
        if (encryptedValues.Length > 0) {
            decryptedValues = Decrypt(encryptedValues);
        }
        // Decrypt returns an empty string on any error, so a corrupt or wrongly keyed file leaves
        // every default in place.
        if (decryptedValues.Length > 0) {
            string[] values = decryptedValues.Split('|');
            Debug.Log("values.Length: "+values.Length);
            // With fewer than 12 fields the whole file is ignored; no prefix of it is read.
            if (values.Length >= 12) {
                // Flags are matched case-sensitively against "False" or "True"; any other text
                // keeps the default, so "false" leaves stages on.
                if (values[0] == "False") {
                    isStageOn = false;
                }

                // Unrecognised difficulty text keeps difficulty at 0.
                switch (values[1]) {
                    case "Normal": difficulty = 1;
                                   break;
                    case "Hard": difficulty = 2;
                                   break;
                    default: break;
                }

                // Connection fields are read only when this field is exactly "True"; otherwise
                // they stay empty.
                if (values[2] == "True") {
                    isOnline = true;
                    apiUrl = values[3];
                    adminToken = values[4];
                    contestId = values[5];
                    leagueId = values[6];
                    leagueId2 = values[7];
                }

                if (values[8] == "False") {
                    isNPC = false;
                }

                if (values[9] == "False") {
                    isLimited = false;
                } else {
                    // DateTime.Parse throws on malformed text and nothing in this method catches
                    // it, so the exception propagates out of LoadConfig and Validate.
                    startDate = DateTime.Parse(values[10]);
                    endDate = DateTime.Parse(values[11]);
                }
            }
        }

        // Config is a struct stored in a field, so the SetOnline and SetLimit calls below change
        // the stored value in place.
        GameManager.manager.config = new Config(isStageOn, difficulty, isOnline, isNPC, isLimited);
        if (isOnline) {
            GameManager.manager.config.SetOnline(apiUrl, adminToken, contestId, leagueId);
        }
        if (isLimited) {
            GameManager.manager.config.SetLimit(startDate, endDate);
        }
        // Team info is loaded last because it writes into GameManager.manager.team and the scores,
        // and it is only wanted online.
        if (isOnline) {
            LoadTeamInfo();
        }
    }

    /// <summary>
    /// A built-in ID returns true with no network call and ignores the token. Any other ID is
    /// checked by AuthCheck using the URL, contest and league from the loaded config.
    /// </summary>
    public bool Authenticate(string teamId, string teamToken) {
        
        for (int i=1; i<TESTIDTOKEN.Length; ++i) {
            if (teamId == TESTIDTOKEN[i]) {
                GameManager.manager.SetTestLevel(i);
                Debug.Log("GameManager.manager.SetTestLevel(i)");
                return true;
            }
        }

        Config config = GameManager.manager.config;
        onlineCtrl = new OnlineController();
        return onlineCtrl.AuthCheck(config.apiUrl, config.contestId, config.leagueId, teamId, teamToken);
    }
    
    /// <summary>
    /// Base64-decodes the text, then decrypts it with AES-128 in ECB mode with PKCS7 padding, keyed
    /// by the first 16 characters of KEY as UTF-8 bytes. The plaintext is read back into the
    /// ciphertext array, which is large enough because padding only makes ciphertext longer. Any
    /// failure, such as bad Base64 or bad padding, is logged and yields an empty string.
    /// </summary>
    private string Decrypt(string text) {
        string sKey = KEY.Substring(0, 16);
        string sret = "";
        try {
            byte[] key = Convert.FromBase64String(text);
            RijndaelManaged dd = new RijndaelManaged();
            dd.Mode = CipherMode.ECB;
            dd.Padding = PaddingMode.PKCS7;
            dd.KeySize = 128;
            MemoryStream mStream = new MemoryStream(key);
            CryptoStream cStream = new CryptoStream(mStream, dd.CreateDecryptor(Encoding.UTF8.GetBytes(sKey), Encoding.UTF8.GetBytes(sKey)), CryptoStreamMode.Read);
            int len = cStream.Read(key, 0, key.Length);
            sret = Encoding.UTF8.GetString(key, 0, len);
            cStream.Close();
            mStream.Close();
        } catch(Exception e) {
            Debug.Log(e);
        }
        return sret;
    }
    
    /// <summary>
    /// Mirrors Decrypt: the UTF-8 bytes are encrypted with the same key and mode, and
    /// FlushFinalBlock writes the padded last block before the memory stream is turned into Base64.
    /// Returns null on any failure.
    /// </summary>
    private string Encrypt(string text) {
        string sKey = KEY.Substring(0, 16);
        try {
            byte[] key = Encoding.UTF8.GetBytes(text);
            RijndaelManaged dd = new RijndaelManaged();
            dd.Mode = CipherMode.ECB;
            dd.Padding = PaddingMode.PKCS7;
            dd.KeySize = 128;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dd.CreateEncryptor(Encoding.UTF8.GetBytes(sKey), Encoding.UTF8.GetBytes(sKey)), CryptoStreamMode.Write);
            cStream.Write(key, 0, key.Length);
            cStream.FlushFinalBlock();
            string sret = Convert.ToBase64String(mStream.ToArray());
            cStream.Close();
            mStream.Close();
            return sret;
        } catch(Exception) {
            return null;
        }
    }

    // Load Previously Selected Team Info
    public void LoadTeamInfo() {
        // Expects teamId|teamToken followed by seven scores, the layout SaveTeamInfo writes.
        // SetScore keeps the higher of the stored and loaded values. A non-numeric score throws
        // into the catch, but the scores before it have already been applied.
        if (File.Exists(teamPath)) {
            try {
                string encryptedValues = File.ReadAllText(teamPath);
                string decryptedValues = Decrypt(encryptedValues);
                if (decryptedValues.Length > 0) {
                    string[] values = decryptedValues.Split('|');
                    Debug.Log("values.Length: "+values.Length);
                    GameManager manager = GameManager.manager;
                    if (values.Length >= 9) {
                        manager.team.SetTeam(values[0], values[1]);
                        for (int i=2; i<9; ++i) {
                            manager.SetScore(i-2, Int32.Parse(values[i]));
                        }
                    }
                }
            } catch (Exception e) {
                Debug.Log("Loading Config Failed: "+e);
            }
        }
    }

    // Save Recent Team Info
    public void SaveTeamInfo() {
        GameManager manager = GameManager.manager;

        // Builds the nine-field layout LoadTeamInfo needs; for example, ID t1, token k and all
        // scores 0 give t1|k|0|0|0|0|0|0|0.
        string mergedData = manager.team.teamId + "|" + manager.team.teamToken;
        foreach (int score in manager.GetScores()) {
            mergedData += "|"+score;
        }

        string encrypted = Encrypt(mergedData);

        try {
            File.WriteAllText(teamPath, encrypted, Encoding.Default);
        } catch (Exception e) {
            Debug.Log("Loading Config Failed: "+e);
        }
    }
}
