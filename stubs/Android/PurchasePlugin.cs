// Stand-in for the Java class com.voltage.purchase.unity.PurchasePlugin, the store's billing: nothing is bought
// here. It answers the way the plug-in does, by a message to the object "PurchaseObject" on the next frame:
// no product is owned and every purchase fails, unless a test has marked a product as bought.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace UnityEngine
{
	internal sealed class PurchasePlugin : JavaStandIn
	{
		internal const string Name = "com.voltage.purchase.unity.PurchasePlugin";
		const string Receiver = "PurchaseObject";

		/// <summary>Products a test has marked as bought; empty unless a test's own call sets it.</summary>
		internal static readonly HashSet<string> purchased = new HashSet<string>();

		internal override object Call(string method, object[] args)
		{
			switch (method)
			{
				case "initPurchase":
				case "finishPurchase":
					return null;
				case "getProducts":
					// Each asked product, with its id only: there is no store to give prices.
					Answer("CallBackGetProducts", JsonMapper.ToJson(Ids(args).Select(id => new Dictionary<string, string> { { "productId", id } }).ToList()));
					return null;
				case "checkPurchased":
					Answer("CallBackCheckPurchased", JsonMapper.ToJson(Ids(args).Where(purchased.Contains).ToList()));
					return null;
				case "startPurchase":
					var result = new Dictionary<string, string> { { "productId", (string)args[0] }, { "transactionId", (string)args[1] } };
					if (purchased.Contains((string)args[0]))
						Answer("CallBackPurchased", JsonMapper.ToJson(result));
					else
					{
						result["error"] = "not purchased";
						Answer("CallBackFailed", JsonMapper.ToJson(result));
					}
					return null;
				default:
					throw Unknown(Name, method);
			}
		}

		static List<string> Ids(object[] args)
		{
			return args.Length > 0 && args[0] is string json && json.Length > 0 ? JsonMapper.ToObject<List<string>>(json) : new List<string>();
		}

		static void Answer(string method, string json)
		{
			EngineLoop.delayed.Add(new EngineLoop.Delayed
			{
				time = Time.time,
				action = () =>
				{
					GameObject receiver = GameObject.Find(Receiver);
					if (receiver != null) receiver.SendMessage(method, json, SendMessageOptions.DontRequireReceiver);
				}
			});
		}
	}
}
