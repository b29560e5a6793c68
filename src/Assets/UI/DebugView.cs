/*
 * Debug overlay that exists only when Config.DebugMode is set. Otherwise Init destroys it, and
 * each logging method returns early. It shows the active server, device and user identifiers,
 * build numbers and two scrolling log lists. It also offers debug actions: clearing saved
 * preferences, switching servers and forcing a crash. Init must run first, because the other
 * methods read the game manager it stores.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Fabric.Crashlytics;

public class DebugView : MonoBehaviour
{
    /// <summary>
    /// Static access point, assigned in Init before the debug-mode check.
    /// </summary>
    public static DebugView main;
    [SerializeField] Image panel;
    [SerializeField] Text hostLabel;
    [SerializeField] Text logIdText;
    [SerializeField] ScrollRect logAssetBundleScrollRect;
    [SerializeField] ScrollRect logAPIScrollRect;
    GameManager gameManager;

    public void Init(GameManager gameManager)
    {
        main = this;

        if (!Config.DebugMode)
        {
            Destroy(gameObject);
            return;
        }
        this.gameManager = gameManager;

        // Shows a short label for the current API host; any other host value leaves the label
        // unchanged.
        switch (gameManager.api.host)
        {
            case HostingServer.Develop:
                hostLabel.text = "DEV";
                break;
            case HostingServer.Staging:
                hostLabel.text = "STG";
                break;
            case HostingServer.Production:
                hostLabel.text = "PRD";
                break;
        }
        LogId();
        gameObject.SetActive(true);
    }

    public void LogId()
    {
        if (!Config.DebugMode)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        sb.Append("DID: ");
        sb.Append(gameManager.saveData.deviceId);
        sb.Append("\n");
        sb.Append("UserID: ");
        sb.Append(gameManager.saveData.userId);
        sb.Append("        ContactID: ");
        sb.Append(gameManager.data.contactId);
        sb.Append("\n");
        sb.Append("Version: ");
        sb.Append(Config.VersionName);
        sb.Append("        Build: iOS(");
        sb.Append(Config.VersionCodeForIOS);
        sb.Append(") Android(");
        sb.Append(Config.VersionCodeForAndroid);
        sb.Append(")");
        sb.Append("     WaitTime : ");
        // Also shows the garden gift wait time from save data.
        sb.Append(gameManager.saveData.GardenGiftWaitTime.ToString());
        logIdText.text = sb.ToString();
    }

    public void LogAssetBundle(string logText)
    {
        if (!Config.DebugMode)
        {
            return;
        }
        // Log lines are a fixed pool of child Text objects. The first, oldest child is overwritten
        // and moved to the end, so the list keeps as many entries as there are children.
        Transform log = logAssetBundleScrollRect.content.GetChild(0);
        log.GetComponent<Text>().text = logText;
        log.SetAsLastSibling();
        log.gameObject.SetActive(true);
        // A normalized position of 0 scrolls to the bottom so the newest line is visible.
        logAssetBundleScrollRect.verticalNormalizedPosition = 0f;
    }

    public void LogAPI(string logText)
    {
        if (!Config.DebugMode)
        {
            return;
        }
        Transform log = logAPIScrollRect.content.GetChild(0);
        // API logs are cut to at most 16000 characters; a 20000-character response keeps its first
        // 16000.
        log.GetComponent<Text>().text = logText.Substring(0, Mathf.Min(logText.Length, 16000));
        log.SetAsLastSibling();
        log.gameObject.SetActive(true);
        logAPIScrollRect.verticalNormalizedPosition = 0f;
    }

    public void OnClick(bool value)
    {
        panel.gameObject.SetActive(value);
        // Both lists jump to their newest entries whenever the panel is toggled.
        logAssetBundleScrollRect.verticalNormalizedPosition = 0f;
        logAPIScrollRect.verticalNormalizedPosition = 0f;
    }

    public void OnClickDeleteSaveButton()
    {
        // Clears every PlayerPrefs key, which wipes all locally stored save data.
        PlayerPrefs.DeleteAll();
    }

    public void OnClickChangeHostButton()
    {
        // Cycles hosts: Develop goes to Staging, while Staging and Production both go to Develop.
        switch (gameManager.api.host)
        {
            case HostingServer.Develop:
                Config.Host = HostingServer.Staging;
                hostLabel.text = "STG";
                break;
            case HostingServer.Staging:
                Config.Host = HostingServer.Develop;
                hostLabel.text = "DEV";
                break;
            case HostingServer.Production:
                Config.Host = HostingServer.Develop;
                hostLabel.text = "DEV";
                break;
        }
        // The API client and the asset bundle manager are both switched, so requests and downloads
        // use the same server.
        gameManager.api.ChangeHost(Config.Host);
        gameManager.assetBundle.ChangeHost(Config.Host);
    }

    public void OnClickCrashButton()
    {
        // Deliberately crashes through the Crashlytics library to test crash reporting.
        Crashlytics.Crash();
    }
}
