// Stand-in for the OUYA Unity plug-in's OuyaSDK class (OUYA Everywhere SDK). Not the real
// library: written from the game's calls. Purchases and receipts are held in memory; the
// listeners are called directly from inside the request* methods.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public static class OuyaSDK
{
    public interface IRequestPurchaseListener
    {
        void RequestPurchaseOnSuccess(Product product);
        void RequestPurchaseOnFailure(int errorCode, string errorMessage);
        void RequestPurchaseOnCancel();
    }

    public interface IRequestReceiptsListener
    {
        void RequestReceiptsOnSuccess(List<Receipt> receipts);
        void RequestReceiptsOnFailure(int errorCode, string errorMessage);
        void RequestReceiptsOnCancel();
    }

    public class Receipt
    {
        public string identifier;
    }

    public class Product
    {
        public string identifier;
    }

    public class Purchasable
    {
        public string productId;
    }

    // Test-facing: when true, requestPurchase succeeds and records a receipt.
    public static bool testPurchasesSucceed;

    static readonly List<IRequestPurchaseListener> purchaseListeners = new List<IRequestPurchaseListener>();
    static readonly List<IRequestReceiptsListener> receiptsListeners = new List<IRequestReceiptsListener>();
    static readonly List<Receipt> receipts = new List<Receipt>();
    static readonly Dictionary<string, string> gameData = new Dictionary<string, string>();
    static Dictionary<string, string> stringResources;

    public static bool isIAPInitComplete()
    {
        return true;
    }

    public static void registerRequestPurchaseListener(IRequestPurchaseListener listener)
    {
        if (!purchaseListeners.Contains(listener))
        {
            purchaseListeners.Add(listener);
        }
    }

    public static void unregisterRequestPurchaseListener(IRequestPurchaseListener listener)
    {
        purchaseListeners.Remove(listener);
    }

    public static void registerRequestReceiptsListener(IRequestReceiptsListener listener)
    {
        if (!receiptsListeners.Contains(listener))
        {
            receiptsListeners.Add(listener);
        }
    }

    public static void unregisterRequestReceiptsListener(IRequestReceiptsListener listener)
    {
        receiptsListeners.Remove(listener);
    }

    // Hands every receipts listener a copy of the receipts held.
    public static void requestReceipts()
    {
        foreach (IRequestReceiptsListener listener in receiptsListeners.ToArray())
        {
            listener.RequestReceiptsOnSuccess(new List<Receipt>(receipts));
        }
    }

    // Fails unless testPurchasesSucceed is on; on success records a receipt for the product.
    public static void requestPurchase(Purchasable purchasable)
    {
        if (!testPurchasesSucceed)
        {
            foreach (IRequestPurchaseListener listener in purchaseListeners.ToArray())
            {
                listener.RequestPurchaseOnFailure(-1, "Purchases are not available");
            }
            return;
        }

        receipts.Add(new Receipt { identifier = purchasable.productId });
        Product product = new Product { identifier = purchasable.productId };
        foreach (IRequestPurchaseListener listener in purchaseListeners.ToArray())
        {
            listener.RequestPurchaseOnSuccess(product);
        }
    }

    public static void putGameData(string key, string val)
    {
        gameData[key] = val;
    }

    // An unknown key gives an empty string.
    public static string getGameData(string key)
    {
        string val;
        return gameData.TryGetValue(key, out val) ? val : "";
    }

    public static string getDeviceHardwareName()
    {
        return "OUYA stand-in";
    }

    // Looks the key up in res/values/strings.xml under the program folder (read once).
    // An unknown key gives an empty string.
    public static string getStringResource(string key)
    {
        if (stringResources == null)
        {
            stringResources = LoadStringResources();
        }
        string val;
        return stringResources.TryGetValue(key, out val) ? val : "";
    }

    static Dictionary<string, string> LoadStringResources()
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(AppContext.BaseDirectory, "res", "values", "strings.xml"));
        foreach (XmlNode node in doc.DocumentElement.SelectNodes("string"))
        {
            result[node.Attributes["name"].Value] = Unescape(node.InnerText);
        }
        return result;
    }

    // As Android reads a string resource: outer whitespace is dropped unless the text is wrapped
    // in double quotes (which are then removed); \n, \', \" and \\ are escapes.
    static string Unescape(string s)
    {
        s = s.Trim();
        if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
        {
            s = s.Substring(1, s.Length - 2);
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '\\' && i + 1 < s.Length)
            {
                i++;
                sb.Append(s[i] == 'n' ? '\n' : s[i]);
            }
            else
            {
                sb.Append(s[i]);
            }
        }
        return sb.ToString();
    }

    // Test-facing: adds a receipt that requestReceipts will report.
    public static void testAddReceipt(string identifier)
    {
        receipts.Add(new Receipt { identifier = identifier });
    }

    // Test-facing: clears receipts, listeners and game data, and turns purchases back off.
    public static void testReset()
    {
        receipts.Clear();
        purchaseListeners.Clear();
        receiptsListeners.Clear();
        gameData.Clear();
        testPurchasesSucceed = false;
    }
}
