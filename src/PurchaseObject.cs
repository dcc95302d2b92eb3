/*
 * Bridges purchase requests to an Android Java plugin class and routes its string replies back to
 * a caller. Each request creates a short-lived AndroidJavaObject, calls one named Java method with
 * either a JSON array of product ids or plain arguments, and disposes it. The three instance
 * request methods store one callback and raise a wait flag. The public CallBack methods each pass
 * their string to Response, which invokes that callback with a success flag and clears the flag.
 * Init and finish are static and take no callback.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System;

public class PurchaseObject : MonoBehaviour {

#region Constants related to communication with native

    private const string PURCHASE_CLASS = "com.voltage.purchase.unity.PurchasePlugin";
    private const string CLASS_NAME = "com.voltage.purchase.unity.PurchasePlugin";
    private bool isWaitResponse = false;
    /// <summary>
    /// There is a single reply slot, so a request made before the previous reply arrives replaces
    /// this callback, and only the latest caller is answered.
    /// </summary>
    private Action<string, bool> callbackResponse = null;

#endregion

    // Use this for initialization
    void Start () {
        gameObject.name = "PurchaseObject";
    }

    public static void CallPluginInitPurchase() {
        using (var pluginClass = new AndroidJavaObject(CLASS_NAME)) {
            pluginClass.Call("initPurchase");
            pluginClass.Dispose();
        }
    }

    public void CallPluginGetProducts(IList productIds, Action<string, bool> callback) {
        // LitJson serializes the id list, so a list holding a and b becomes the JSON array text
        // ["a","b"], the one argument the Java method receives.
        string jarray = JsonMapper.ToJson(productIds);
        this.isWaitResponse = true;
        this.callbackResponse = callback;
        
        using (var pluginClass = new AndroidJavaObject(CLASS_NAME)) {
            pluginClass.Call("getProducts", jarray);
            pluginClass.Dispose();
        }
    }

    public void CallPluginCheckPurchased(IList productIds, Action<string, bool> callback) {
        string jarray = JsonMapper.ToJson(productIds);
        this.isWaitResponse = true;
        this.callbackResponse = callback;

        using (var pluginClass = new AndroidJavaObject(CLASS_NAME)) {
            pluginClass.Call("checkPurchased", jarray);
            pluginClass.Dispose();
        }
    }

    public void CallPluginStartPurchase(string productId, string transactionId, Action<string, bool> callback) {
        this.isWaitResponse = true;
        this.callbackResponse = callback;

        using (var pluginClass = new AndroidJavaObject(CLASS_NAME)) {
            pluginClass.Call("startPurchase", productId, transactionId);
            pluginClass.Dispose();
        }
    }

    public static void CallPluginFinishPurchase(string productId, bool consumable) {
        using (var pluginClass = new AndroidJavaObject(CLASS_NAME)) {
            pluginClass.Call("finishPurchase", productId, consumable);
            pluginClass.Dispose();
        }
    }

    /// <summary>
    /// A null callback is tolerated, and the wait flag is cleared either way.
    /// </summary>
    private void Response(string responseData, bool success) {
        if (this.callbackResponse != null) {
            this.callbackResponse(responseData, success);
        }
        this.isWaitResponse = false;
    }

    public void CallBackGetProducts(string resultJson) {
        this.Response(resultJson, true);
    }

    public void CallBackCheckPurchased(string resultJson) {
        this.Response(resultJson, true);
    }

    public void CallBackPurchased(string resultJson) {
        this.Response(resultJson, true);
    }

    /// <summary>
    /// This is the only reply that passes false, so the caller can tell a failure from the three
    /// success replies that share the same callback.
    /// </summary>
    public void CallBackFailed(string resultJson) {
        this.Response(resultJson, false);
    }
}
